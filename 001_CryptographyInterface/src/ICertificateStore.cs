using System.Collections.Generic;

namespace CryptographyInterface
{
	/// <summary>
	/// Справочник сертификатов.
	/// </summary>
	public interface ICertificateStore
	{
		/// <summary>
		/// Найти сертификат по серийному номеру; если не найден - <see cref="CertificateNotFoundException"/>.
		/// </summary>
		ICommonCertificate FindCertificate(string serialNumber);

		/// <summary>
		/// Все сертификаты справочника (только действительные, если задано).
		/// </summary>
		List<ICommonCertificate> GetCertificates(bool validOnly = false);

		/// <summary>
		/// Сертификаты владельца; если не найдено ни одного - <see cref="CertificateNotFoundException"/>.
		/// </summary>
		List<ICommonCertificate> FindCertificatesBySubjectName(SubjectName subjectName, bool validOnly = false);

		/// <summary>
		/// Добавить сертификат в справочник.
		/// </summary>
		void ImportCertificate(ICommonCertificate certificate);
	}
}
