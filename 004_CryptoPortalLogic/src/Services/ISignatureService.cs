/*
 * Signs bytes with an X509Certificate2 or a CAPICOM certificate; only the CAPICOM form takes a
 * timestamp server and an OCSP option.
 */
using System.Security.Cryptography.X509Certificates;

namespace CryptoPortal.Logic.Services
{
    /// <summary>
    /// Подпись данных
    /// </summary>
    public interface ISignatureService
    {
        byte[] GetSign(byte[] bytesToSign, X509Certificate2 certificate, bool detached);

        byte[] GetSignWithTsp(byte[] bytesToSign, CAPICOM.ICertificate certificate, string tsaAddress, bool useOcsp, bool detached);
    }
}
