using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using static System.Security.Cryptography.X509Certificates.X509Chain;
using X509 = System.Security.Cryptography.X509Certificates;

namespace CryptographyInterface
{
	#region Результаты проверки сертификата	

	/// <summary>
	/// Результат проверки сертификата.
	/// </summary>
	public class CertificateCheckResult
	{
		/// <summary>
		/// Проверяемый сертификат.
		/// </summary>
		public ICommonCertificate CheckedCertificate { get; private set; }

		/// <summary>
		/// Статус результата проверки. Полностью совпадает со статусом первого в 
		/// списке <see cref="invalidChainElements">проблемных элементов цепочки сертификатов</see>.
		/// </summary>
		public CertificateCheckResultStatus Status
		{
			get
			{
				// With no problem elements the certificate counts as valid; otherwise the first
				// element decides the status.
				if (invalidChainElements.Count == 0)
				{
					return CertificateCheckResultStatus.Сертификат_верен;
				}
				else
				{
					return invalidChainElements[0].Status;
				}
			}
		}

		//Проблемные элементы цепочки сертификатов
		protected List<CheckChainElement> invalidChainElements = new List<CheckChainElement>();


		/// <summary>
		/// Создаёт экземпляр класса <see cref="CertificateCheckResult"/>.
		/// </summary>
		/// <param name="checkedCertificate">Проверяемый сертификат.</param>
		public CertificateCheckResult(ICommonCertificate checkedCertificate)
		{
			CheckedCertificate = checkedCertificate;
		}


		//Возвращает строку с кодом ошибки, соответствующим переданному статусу 
		//результата проверки.
		protected static string ErrorCodeString(CertificateCheckResultStatus status)
		{
			// Pads the hex value to eight digits with leading zeros, e.g. status 0x1A gives
			// "0000001A".
			char[] errorCode = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };
			char[] statusChars = ((int)status).ToString("X").ToCharArray();
			// A value with more than eight hex digits cannot happen for a 32-bit int, so the copy
			// always fits.
			statusChars.CopyTo(errorCode, 8 - statusChars.Length);
			return $"[Код ошибки: 0x{new string(errorCode)}]";
		}

		/// <summary>
		/// Возвращает строковое представление экземпляра <see cref="CertificateCheckResult"/>.
		/// </summary>
		/// <returns>Сообщение о верности сертификата или перечень найденных проблем.</returns>
		public override string ToString()
		{
			if (Status == CertificateCheckResultStatus.Сертификат_верен)
			{
				return $"Сертификат верен.";
			}


			StringBuilder result = new StringBuilder();
			foreach (CheckChainElement ce in invalidChainElements)
			{
				if (result.Length > 0)
				{
					result.AppendFormat("\r\n\r\n");
				}

				// Problems of other certificates in the chain are prefixed with their subject and
				// serial number; the checked certificate is matched by serial number only.
				if (ce.Certificate.SerialNumber != CheckedCertificate.SerialNumber)
				{
					result.Append(
						$"Сертификат \"{ce.Certificate.SubjectName}\" с серийным номером " +
						$"\"{ce.Certificate.SerialNumber}\" из цепочки сертификата неверен по " +
						$"следующим причинам:\r\n{ce}");
				}
				else
				{
					result.Append($"{ce}");
				}
			}

			// Drops the trailing line breaks left by the last element so the message ends on text.
			return result.ToString().TrimEnd(new char[] { '\r', '\n' });
		}

		/// <summary>
		/// Показывает результат проверки в окне сообщения.
		/// </summary>
		public void Show()
		{
			// A zero status value is taken as the valid case for the window caption.
			MessageBox.Show(ToString(),
				((int)Status == 0) ? "Сертификат верен" : "Сертификат неверен"
				);
		}

		/// <summary>
		/// Проблемный элемент цепочки сертификата.
		/// </summary>
		protected class CheckChainElement
		{
			/// <summary>
			/// Сертификат элемента цепочки.
			/// </summary>
			public ICommonCertificate Certificate { get; private set; }

			/// <summary>
			/// Статус элемента цепочки сертификатов.
			/// </summary>
			public CertificateCheckResultStatus Status { get; private set; }

			//Информация о статусе элемента цепочки
			private string StatusInfo { get; set; }


			///  <summary>
			///  Инициализирует экземпляр класса <see cref="CheckChainElement"/>.
			///  </summary>
			/// <param name="status">Статус элемента проверенной цепочки сертификатов.</param>
			/// <param name="statusInfo">Значение информации о статусе элемента цепочки.</param>
			/// <param name="certificate">Элемент проверенной цепочки сертификата.</param>
			public CheckChainElement(CertificateCheckResultStatus status, 
				string statusInfo, ICommonCertificate certificate)
			{
				Status = status;
				StatusInfo = statusInfo ?? string.Empty;
				Certificate = certificate;
			}

			/// <summary>
			/// Возвращает строковое представление проблемного элемента цепочки сертификатов.
			/// </summary>
			/// <returns>Строковое представление конкретной проблемы в элементе цепочки сертификатов.</returns>
			public override string ToString()
			{
				// A null or empty info string makes the text be built once from the status flags
				// and cached in StatusInfo, so later calls return it unchanged.
				if (StatusInfo == string.Empty)
				{
					foreach (CertificateCheckResultStatus status
						in Enum.GetValues(typeof(CertificateCheckResultStatus)))
					{
						// Status is treated as a bit set: every enum value sharing a bit with it
						// adds a line, so a combined status lists each matching flag.
						if ((Status & status) != 0)
						{
							// Each line carries the code of the whole combined Status, not of the
							// single flag, so all lines of one element show the same code.
							StatusInfo += $"{status.ToString().Replace('_', ' ')}. " +
								$"{ErrorCodeString(Status)}\r\n";
						}
					}
					StatusInfo = StatusInfo.TrimEnd(new char[] { '\r', '\n' });
				}

				return StatusInfo;
			}
		}
	}

	#endregion Результаты проверки сертификата
}
