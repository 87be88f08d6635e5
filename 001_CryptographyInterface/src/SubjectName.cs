/*
 * Parses a certificate subject distinguished-name string into named fields and gives the result
 * value equality. The constructor splits the text on ", " and, for each field, asks Field for one
 * or more key spellings in turn, keeping the first that is found. Field rejoins quoted values that
 * the split cut apart. ToString builds and caches a normalized text from the fields. Equality and
 * hashing both run over all sixteen fields, so instances parsed from differently ordered or
 * differently keyed subjects compare equal when their values match.
 */
using System;
using System.Text;

namespace CryptographyInterface
{
	/// <summary>
	/// Поля имени субъекта сертификата
	/// </summary>
	public class SubjectName : IEquatable<SubjectName>
	{
		/// <summary>
		/// Субъект с неснтруктурированным именем
		/// </summary>
		public string UnstructuredName { get { return _unstructuredName; } }
		/// <summary>
		/// Наименование (Common Name).
		/// </summary>
		public string CommonName { get { return _commonName; } }
		/// <summary>
		/// ОГРН (Основной государственный регистрационный номер)
		/// </summary>
		public string OGRN { get { return _ogrn; } }
		/// <summary>
		/// ОГРНИП (Основной государственный регистрационный номер индивидуального предпринимателя)
		/// </summary>
		public string OGRNIP { get { return _ogrnip; } }
		/// <summary>
		/// ИНН 
		/// </summary>
		public string INN { get { return _inn; } }
		/// <summary>
		/// Фамилия (Surname).
		/// </summary>
		public string Surname { get { return _surname; } }
		/// <summary>
		/// Отчество (Given Name).
		/// </summary>
		public string GivenName { get { return _givenName; } }
		/// <summary>
		/// Страна расположения.
		/// </summary>
		public string Country { get { return _country; } }
		/// <summary>
		/// Область (регион)
		/// </summary>
		public string State { get { return _state; } }
		/// <summary>
		/// Город расположения.
		/// </summary>
		public string Location { get { return _location; } }
		/// <summary>
		/// Улица расположения
		/// </summary>
		public string Street { get { return _street; } }
		/// <summary>
		/// Наименование организации (Organization).
		/// </summary>
		public string Organization { get { return _organization; } }
		/// <summary>
		/// Подразделение организации (Organization Unit).
		/// </summary>
		public string OrganizationUnit { get { return _organizationUnit; } }
		/// <summary>
		/// Должность (Title).
		/// </summary>
		public string Title { get { return _title; } }
		/// <summary>
		/// СНИЛС
		/// </summary>
		public string SNILS { get { return _snils; } }
		/// <summary>
		/// Адрес электронной почты (E-mail).
		/// </summary>
		public string Email { get { return _email; } }

		/// <summary>
		/// Set once in the constructor and never changed, which keeps the cached
		/// _stringRepresentation valid for the object's lifetime.
		/// </summary>
		private readonly string _commonName;
		private readonly string _ogrn;
		private readonly string _ogrnip;
		private readonly string _inn;
		private readonly string _surname;
		private readonly string _givenName;
		private readonly string _country;
		private readonly string _state;
		private readonly string _location;
		private readonly string _street;
		private readonly string _organization;
		private readonly string _organizationUnit;
		private readonly string _title;
		private readonly string _snils;
		private readonly string _email;
		private readonly string _unstructuredName;

		/// <summary>
		/// Null until the first ToString call, then holds its result.
		/// </summary>
		private string _stringRepresentation;

		public SubjectName(string subjectName)
		{
			// A null subjectName throws NullReferenceException here. Splitting on ", " cuts a
			// quoted value containing a comma-space into several rows, which Field joins again.
			string[] subjectRows = subjectName.Split(new[] { ", " }, StringSplitOptions.None);

			_commonName = Field("CN", subjectRows);
			// Alternatives are tried left to right and the first non-null result wins, so a
			// subject carrying both OGRN= and ОГРН= keeps the OGRN= value.
			_ogrn = Field("OGRN", subjectRows) ?? Field("ОГРН", subjectRows) ?? Field("OID.1.2.643.100.1", subjectRows);
			_ogrnip = Field("OGRNIP", subjectRows) ?? Field("ОГРНИП", subjectRows);
			// Five spellings are tried in order, and the INNLE key is consulted only when none of
			// the others is present.
			_inn = Field("INN", subjectRows) ?? Field("ИНН", subjectRows) ?? Field("OID.1.2.643.3.131.1.1", subjectRows) ?? Field("OID.1.2.643.100.4", subjectRows) ?? Field("INNLE", subjectRows);
			_surname = Field("SN", subjectRows);
			_givenName = Field("G", subjectRows);
			_country = Field("C", subjectRows);
			// Field needs the key followed by '=' at the very start of a row, so "S" does not
			// match a row beginning "SN=" and "O" does not match "OU=".
			_state = Field("S", subjectRows);
			_location = Field("L", subjectRows);
			_street = Field("STREET", subjectRows);
			_organization = Field("O", subjectRows);
			_organizationUnit = Field("OU", subjectRows);
			_title = Field("T", subjectRows);
			_snils = Field("SNILS", subjectRows) ?? Field("СНИЛС", subjectRows) ?? Field("OID.1.2.643.100.3", subjectRows);
			_email = Field("E", subjectRows);
			_unstructuredName = Field("unstructuredName", subjectRows) ?? Field("OID.1.2.840.113549.1.9.2", subjectRows);
		}

		/// <summary>
		/// Null is never equal, the same instance is equal at once, and different instances compare
		/// field by field.
		/// </summary>
		public bool Equals(SubjectName other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return AllFieldsAreEqual(other);
		}

		/// <summary>
		/// Scans rows in order for the first that starts with fieldName followed by '=', and
		/// returns null if there is none. An unquoted value is the rest of that single row. A
		/// quoted value keeps its quotes and absorbs following rows, rejoined with ", ", until a
		/// row ending in a quote. Example: CN="A, B", O=X splits into the rows CN="A, then B", then
		/// O=X. Field("CN") takes "A from the first row, sees that the second ends in a quote, and
		/// returns "A, B" including both quotes.
		/// </summary>
		private static string Field(string fieldName, string[] subjectRows)
		{
			string result = null;
			int i = -1;
			foreach (string row in subjectRows)
			{
				if (result == null)
				{
					// Ordinal search, so the key's case must match exactly; i is 0 only when the
					// row begins with the key.
					i = row.IndexOf(fieldName + "=", StringComparison.Ordinal);
					if (i == -1 || i != 0)
					{
						continue;
					}
				}
				if (result == null)
				{
					if (row.Substring(i + fieldName.Length + 1, 1) == "\"") // многострочное
					{
						result = row.Substring(i + fieldName.Length + 1);
						// A quoted value that opens and closes in the same row is already
						// complete.
						if (row.Substring(row.Length - 1, 1) == "\"") // только одна строка
						{
							break;
						}
					}
					else
					{
						result = row.Substring(i + fieldName.Length + 1);
						break;
					}
				}
				else
				{
					// Every row after the opening one is appended, and the loop stops at the first
					// that ends with a quote; if none does, all remaining rows are appended.
					if (row.Length > 0 && row.Substring(row.Length - 1, 1) == "\"") // продолжение предыдущей, конец
					{
						result = result + ", " + row;
						break;
					}
					result = result + ", " + row;
				}
			}
			return result;
		}

		public override string ToString()
		{
			// Later calls return the cached text without rebuilding it.
			if (_stringRepresentation != null)
			{
				return _stringRepresentation;
			}
			_stringRepresentation = BuildStringRepresentation();
			return _stringRepresentation;
		}

		/// <summary>
		/// Writes each non-null field as key=value followed by ", ", in a fixed order with fixed
		/// keys. ОГРН, ОГРНИП, ИНН and СНИЛС appear under their Cyrillic labels whichever spelling
		/// they were parsed from.
		/// </summary>
		private string BuildStringRepresentation()
		{
			StringBuilder sb = new StringBuilder();
			if (_commonName != null)
			{
				sb.AppendFormat("CN={0}, ", _commonName);
			}
			if (_ogrn != null)
			{
				sb.AppendFormat("ОГРН={0}, ", _ogrn);
			}
			if (_ogrnip != null)
			{
				sb.AppendFormat("ОГРНИП={0}, ", _ogrnip);
			}
			if (_inn != null)
			{
				sb.AppendFormat("ИНН={0}, ", _inn);
			}
			if (_surname != null)
			{
				sb.AppendFormat("SN={0}, ", _surname);
			}
			if (_givenName != null)
			{
				sb.AppendFormat("G={0}, ", _givenName);
			}
			if (_country != null)
			{
				sb.AppendFormat("C={0}, ", _country);
			}
			if (_state != null)
			{
				sb.AppendFormat("S={0}, ", _state);
			}
			if (_location != null)
			{
				sb.AppendFormat("L={0}, ", _location);
			}
			if (_street != null)
			{
				sb.AppendFormat("STREET={0}, ", _street);
			}
			if (_organization != null)
			{
				sb.AppendFormat("O={0}, ", _organization);
			}
			if (_organizationUnit != null)
			{
				sb.AppendFormat("OU={0}, ", _organizationUnit);
			}
			if (_title != null)
			{
				sb.AppendFormat("T={0}, ", _title);
			}
			if (_snils != null)
			{
				sb.AppendFormat("СНИЛС={0}, ", _snils);
			}
			if (_email != null)
			{
				sb.AppendFormat("E={0}, ", _email);
			}
			if (_unstructuredName != null)
			{
				sb.AppendFormat("Неструктурированное имя={0}, ", _unstructuredName);
			}
			// Drops the final ", "; for example, CN set to A and O set to B give "CN=A, O=B". With
			// no fields set, the result is an empty string.
			return sb.Length == 0 ? string.Empty : sb.ToString(0, sb.Length - 2);
		}

		public static bool operator ==(SubjectName subjectName1, SubjectName subjectName2)
		{
			// The static object.Equals treats two nulls as equal and one null as unequal;
			// otherwise it calls the Equals(object) override.
			return Equals(subjectName1, subjectName2);
		}

		public static bool operator !=(SubjectName subjectName1, SubjectName subjectName2)
		{
			return !(subjectName1 == subjectName2);
		}

		#region Overrides of Object

		private bool AllFieldsAreEqual(SubjectName other)
		{
			// Each string comparison is ordinal and case-sensitive, and two null fields count as
			// equal.
			return Equals(_commonName, other._commonName) &&
				Equals(_ogrn, other._ogrn) &&
				Equals(_ogrnip, other._ogrnip) &&
				Equals(_inn, other._inn) &&
				Equals(_surname, other._surname) &&
				Equals(_givenName, other._givenName) &&
				Equals(_country, other._country) &&
				Equals(_state, other._state) &&
				Equals(_location, other._location) &&
				Equals(_street, other._street) &&
				Equals(_organization, other._organization) &&
				Equals(_organizationUnit, other._organizationUnit) &&
				Equals(_title, other._title) &&
				Equals(_snils, other._snils) &&
				Equals(_email, other._email) &&
				Equals(_unstructuredName, other._unstructuredName);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// Requires the exact type, so an instance of a derived class is never equal through
			// this method.
			if (obj.GetType() != typeof(SubjectName))
			{
				return false;
			}
			return AllFieldsAreEqual((SubjectName)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the same sixteen fields as AllFieldsAreEqual, multiplying by 397 before
				// each XOR so that field position affects the result; unchecked lets the product
				// wrap instead of throwing. Null fields contribute 0, so equal objects get equal
				// hashes.
				int result = _commonName != null ? _commonName.GetHashCode() : 0;
				result = (result * 397) ^ (_ogrn != null ? _ogrn.GetHashCode() : 0);
				result = (result * 397) ^ (_ogrnip != null ? _ogrnip.GetHashCode() : 0);
				result = (result * 397) ^ (_inn != null ? _inn.GetHashCode() : 0);
				result = (result * 397) ^ (_surname != null ? _surname.GetHashCode() : 0);
				result = (result * 397) ^ (_givenName != null ? _givenName.GetHashCode() : 0);
				result = (result * 397) ^ (_country != null ? _country.GetHashCode() : 0);
				result = (result * 397) ^ (_state != null ? _state.GetHashCode() : 0);
				result = (result * 397) ^ (_location != null ? _location.GetHashCode() : 0);
				result = (result * 397) ^ (_street != null ? _street.GetHashCode() : 0);
				result = (result * 397) ^ (_organization != null ? _organization.GetHashCode() : 0);
				result = (result * 397) ^ (_organizationUnit != null ? _organizationUnit.GetHashCode() : 0);
				result = (result * 397) ^ (_title != null ? _title.GetHashCode() : 0);
				result = (result * 397) ^ (_snils != null ? _snils.GetHashCode() : 0);
				result = (result * 397) ^ (_email != null ? _email.GetHashCode() : 0);
				result = (result * 397) ^ (_unstructuredName != null ? _unstructuredName.GetHashCode() : 0);
				return result;
			}
		}

		#endregion
	}
}
