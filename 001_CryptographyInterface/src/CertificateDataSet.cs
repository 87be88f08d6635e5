using System;
using System.Collections.Generic;
using System.Data;

namespace CryptographyInterface
{
	/// <summary>
	/// Набор данных сетки сертификатов: таблица Certificate.
	/// </summary>
	public class CertificateDataSet : DataSet
	{
		public CertificateDataSet()
		{
			Certificate = new CertificateDataTable();
			Tables.Add(Certificate);
		}

		public CertificateDataTable Certificate { get; }

		/// <summary>
		/// Таблица сертификатов. Хранит все добавленные строки, а показывает только подходящие под фильтр
		/// (фильтр DataView под Mono не доходит до привязанной сетки).
		/// </summary>
		public class CertificateDataTable : DataTable
		{
			private readonly List<object[]> _rows = new List<object[]>();
			private readonly List<string> _filterColumns = new List<string>();
			private string _filterText = string.Empty;
			private bool _refiltering;

			public CertificateDataTable() : base("Certificate")
			{
				Columns.Add("CheckResult", typeof(string));
				foreach (var name in new[] { "SerialNumber", "UnstructuredName", "CommonName", "OrganizationUnit", "Organization", "Location", "Area", "Country", "Email" })
					Columns.Add(name, typeof(string));
				Columns.Add("ValidFrom", typeof(DateTime));
				Columns.Add("ValidTo", typeof(DateTime));
			}

			/// <summary>
			/// Заполнять ли столбец CheckResult (пусто - сертификат верен, иначе текст проверки).
			/// </summary>
			public bool ShowCheckResults { get; set; }

			public void AddCertificateRow(ICommonCertificate certificate)
			{
				string checkResult = null;
				if (ShowCheckResults)
				{
					var result = certificate.Check();
					if (result.Status != CertificateCheckResultStatus.Сертификат_верен)
						checkResult = result.ToString();
				}
				var subject = certificate.SubjectName;
				var values = new object[]
				{
					checkResult, certificate.SerialNumber, subject.UnstructuredName, subject.CommonName, subject.OrganizationUnit,
					subject.Organization, subject.Location, subject.State, subject.Country, subject.Email,
					certificate.ValidFrom, certificate.ValidTo
				};
				_rows.Add(values);
				if (Matches(values))
					Rows.Add(values);
			}

			/// <summary>
			/// Исключить столбец из поиска фильтра.
			/// </summary>
			public void AddFilterColumn(string columnName)
			{
				if (!_filterColumns.Contains(columnName))
					_filterColumns.Add(columnName);
			}

			/// <summary>
			/// Вернуть столбец в поиск фильтра.
			/// </summary>
			public void RemoveFilterColumn(string columnName)
			{
				_filterColumns.Remove(columnName);
			}

			/// <summary>
			/// Фильтр по умолчанию: поиск по всем столбцам, кроме результата проверки, без текста.
			/// </summary>
			public void SetDefaultFilter()
			{
				_filterColumns.Clear();
				_filterColumns.Add("CheckResult");
				Filter(string.Empty);
			}

			/// <summary>
			/// Показать только строки, в одном из столбцов поиска которых есть текст (без учёта регистра).
			/// </summary>
			public void Filter(string text)
			{
				_filterText = text ?? string.Empty;
				_refiltering = true;
				try
				{
					Clear();
					foreach (var values in _rows)
						if (Matches(values))
							Rows.Add(values);
				}
				finally
				{
					_refiltering = false;
				}
			}

			protected override void OnTableCleared(DataTableClearEventArgs e)
			{
				if (!_refiltering)
					_rows.Clear();
				base.OnTableCleared(e);
			}

			private bool Matches(object[] values)
			{
				if (_filterText.Length == 0)
					return true;
				for (var i = 0; i < values.Length; i++)
					if (!_filterColumns.Contains(Columns[i].ColumnName) && values[i] != null &&
					    values[i].ToString().IndexOf(_filterText, StringComparison.CurrentCultureIgnoreCase) >= 0)
						return true;
				return false;
			}
		}
	}
}
