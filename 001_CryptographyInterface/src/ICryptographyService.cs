/*
 * Contract for producing signatures over byte arrays, optionally detached or time-stamped through
 * a TSA address, and for checking an X509Certificate2.
 */
using System.Security.Cryptography.X509Certificates;

namespace CryptographyInterface
{
	/// <summary>
	/// Подпись данных и проверка сертификата.
	/// </summary>
	public interface ICryptographyService
	{
		byte[] GetSign(byte[] bytesToSign, X509Certificate2 certificate, bool detached);

		byte[] GetSignWithTsp(byte[] bytesToSign, X509Certificate x509Certificate, string tsaAddress, bool useOcsp, bool detached);

		bool VerifyCertificate(X509Certificate2 certificate);
	}
}
