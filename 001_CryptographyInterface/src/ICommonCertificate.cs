using System;

namespace CryptographyInterface
{
	/// <summary>
	/// Сертификат.
	/// </summary>
	public interface ICommonCertificate
	{
		string SerialNumber { get; }

		SubjectName SubjectName { get; }

		DateTime ValidFrom { get; }

		DateTime ValidTo { get; }

		/// <summary>
		/// Выполнить проверку сертификата.
		/// </summary>
		CertificateCheckResult Check(bool offline = false);

		/// <summary>
		/// Показать окно сертификата.
		/// </summary>
		void Show();
	}
}
