using System;
using System.Security.Cryptography.X509Certificates;
using CAdESCOM;
using CAPICOM;
using CryptographyInterface;
using System.Security.Cryptography.Pkcs;

namespace CryptographyStandart
{
    /// <summary>
    /// Объект, предоставляющий реализации методов подписи, проверки подписи и т.д.
    /// с использованием стандартных средств .Net
    /// </summary>
    public class CryptographyService : ICryptographyService
    {
        /// <summary>
        /// Подпись данных определенным сертификатом
        /// </summary>
        /// <param name="bytesToSign">Данные для подписи</param>
        /// <param name="certificate">Сертификат подписи</param>
        /// <param name="detached">Использовать открепленную подпись</param>
        public byte[] GetSign(byte[] bytesToSign, X509Certificate2 certificate, bool detached)
        {
            // Empty input is rejected before any signing work, so the caller gets
            // ArgumentException instead of a library error.
            if (bytesToSign.Length == 0)
                throw new ArgumentException("Невозможно подписать пустой файл");

            try
            {
                var content = new ContentInfo(bytesToSign);
                var signed = new SignedCms(content, detached);
                // The signing time comes from the local clock and is stored as a signed attribute,
                // so the signature covers it.
                var signer = new CmsSigner {SignedAttributes = {new Pkcs9SigningTime(DateTime.Now)}, Certificate = certificate};

                // Passing false for silent lets the platform show a prompt, for example for the
                // key container PIN, instead of failing.
                signed.ComputeSignature(signer, false);
                return signed.Encode();
            }
            catch (Exception e)
            {
                // Every failure is wrapped in a plain Exception whose message carries the inner
                // text. The original error stays as InnerException.
                throw new Exception("Ошибка подписи данных: " + e.Message, e);
            }
        }

        /// <summary>
        /// Подпись данных определенным сертификатом со штампом времени
        /// </summary>
        /// <param name="bytesToSign">Данные для подписи</param>
        /// <param name="x509Certificate">Сертификат подписи</param>
        /// <param name="tsaAddress">Адрес сервера заверения подписи (TSA-сервер)</param>
        /// <param name="useOcsp">Использовать OCSP</param>
        /// <param name="detached">Отсоединить подпись</param>
        /// <returns>Подписанные данные</returns>
        public byte[] GetSignWithTsp(byte[] bytesToSign, X509Certificate x509Certificate, string tsaAddress, bool useOcsp, bool detached)
        {
            if (bytesToSign.Length == 0) throw new ArgumentException("Невозможно подписать пустой файл");

            try
            {
                // The content goes in as Base64, and BASE64_TO_BINARY makes the library decode it.
                // The exact input bytes are signed, not their Base64 text.
                var cSignedData = new CadesSignedDataClass
                {
                    ContentEncoding = CADESCOM_CONTENT_ENCODING_TYPE.CADESCOM_BASE64_TO_BINARY,
                    Content = Convert.ToBase64String(bytesToSign)
                };

                var cadesCert = new CAPICOM.CertificateClass();
                // The COM signer takes the certificate as Base64 of its encoded bytes.
                cadesCert.Import(Convert.ToBase64String(x509Certificate.GetRawCertData()));

                var signer = new CPSignerClass
                {
                    Certificate = cadesCert,
                    TSAAddress = tsaAddress,
                    Options = CAPICOM.CAPICOM_CERTIFICATE_INCLUDE_OPTION.CAPICOM_CERTIFICATE_INCLUDE_END_ENTITY_ONLY
                };

                // With OCSP the X Long Type 1 form is requested, which adds revocation data to the
                // timestamp. Otherwise CAdES-T carries the timestamp only. Both forms use
                // tsaAddress.
                var cadesType = useOcsp ? CADESCOM_CADES_TYPE.CADESCOM_CADES_X_LONG_TYPE_1 : CADESCOM_CADES_TYPE.CADESCOM_CADES_T;
                var signResult = cSignedData.SignCades(signer, cadesType, detached, CAdESCOM.CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);
                // The library returns Base64 text, which is decoded so callers get the binary
                // signature.
                return Convert.FromBase64String(signResult);
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка подписи данных со штампом времени: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Проверка сертификата
        /// </summary>
        /// <param name="certificate">Проверяемый сертификат</param>
        public bool VerifyCertificate(X509Certificate2 certificate)
        {
            // Builds the chain with the platform default policy and returns false on failure
            // rather than throwing.
            return certificate.Verify();
        }
    }
}
