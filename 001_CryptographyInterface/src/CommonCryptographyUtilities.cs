/*
 * Turns certificate store names into display text for the user. GetRussianStoreName maps each
 * known StoreName to its Russian caption, and GetFullStoreName appends the system name in
 * parentheses. For example, StoreName.Root becomes "Доверенные корневые центры сертификации
 * (Root)".
 */
using System.Security.Cryptography.X509Certificates;

namespace CryptographyInterface
{
	/// <summary>
	/// Общие вспомогательные методы.
	/// </summary>
	public static class CommonCryptographyUtilities
	{
		/// <summary>
		/// Русское название справочника сертификатов.
		/// </summary>
		public static string GetRussianStoreName(StoreName storeName)
		{
			switch (storeName)
			{
				case StoreName.AddressBook:
					return "Другие пользователи";
				case StoreName.AuthRoot:
					return "Сторонние корневые центры сертификации";
				case StoreName.CertificateAuthority:
					return "Промежуточные центры сертификации";
				case StoreName.Disallowed:
					return "Недоверенные сертификаты";
				case StoreName.My:
					return "Личное";
				case StoreName.Root:
					return "Доверенные корневые центры сертификации";
				case StoreName.TrustedPeople:
					return "Доверенные лица";
				case StoreName.TrustedPublisher:
					return "Доверенные издатели";
				default:
					// Values without a Russian caption fall back to the enum name. For these,
					// GetFullStoreName shows the name twice, as in "X (X)".
					return storeName.ToString();
			}
		}

		/// <summary>
		/// Русское название справочника с системным именем, например "Личное (My)".
		/// </summary>
		public static string GetFullStoreName(StoreName storeName)
		{
			return $"{GetRussianStoreName(storeName)} ({storeName})";
		}
	}
}
