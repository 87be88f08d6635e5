using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using CAPICOM;
using CAdESCOM;
using Polly;

namespace CryptoPortal.Logic.Services
{
    /// <summary>
    /// Предоставляет методы для подписи.
    /// </summary>
    public class SignatureService : ISignatureService
    {
        /// <summary>
        /// Получает сигнатуру исходных данных.
        /// </summary>
        /// <param name="bytesToSign">Исходные байты, которые необходимо подписать.</param>
        /// <param name="certificate">Сертификат.</param>
        /// <param name="detached">Значение, показывающее, нужно ли формировать открепленную ЭП.</param>
        /// <returns>Подписанные байты.</returns>
        public byte[] GetSign(byte[] bytesToSign, X509Certificate2 certificate, bool detached)
        {
            // An empty array is rejected before signing; a null array throws
            // NullReferenceException here, outside the wrapping catch.
            if (bytesToSign.Length == 0)
                throw new ArgumentException("Невозможно подписать пустой файл");
            try
            {
                // With detached set, the encoded result holds only the signature and the verifier
                // must supply the original bytes.
                SignedCms signedCms = new SignedCms(new ContentInfo(bytesToSign), detached);
                CmsSigner signer = new CmsSigner()
                {
                    SignedAttributes =
                    {
                        new Pkcs9SigningTime(DateTime.Now)
                    },
                    Certificate = certificate
                };
                // The second argument false makes signing fail rather than prompt the user when no
                // certificate can be used.
                signedCms.ComputeSignature(signer, false);
                return signedCms.Encode();
            }
            catch (Exception e)
            {
                // Every failure is rewrapped with the original exception kept as the inner one.
                throw new Exception("Ошибка подписи данных: " + e.Message, e);
            }
        }

        /// <summary>
        /// Получает сигнатуру исходных данных с проставлением штампа времени.
        /// </summary>
        /// <param name="bytesToSign">Исходные байты, которые необходимо подписать.</param>
        /// <param name="certificate">Сертификат.</param>
        /// <param name="tsaAddress">Адрес службы штампов времени.</param>
        /// <param name="useOcsp">Значение, показывающее, нужно ли использовать OCSP сервис.</param>
        /// <param name="detached">Значение, показывающее, нужно ли формировать открепленную ЭП.</param>
        /// <returns>Подписанные байты.</returns>
        public byte[] GetSignWithTsp(byte[] bytesToSign, ICertificate certificate, string tsaAddress, bool useOcsp, bool detached)
        {
            if (bytesToSign.Length == 0)
                throw new ArgumentException("Невозможно подписать пустой файл");

            try
            {
                // The data goes in as Base64 and is decoded back to binary before signing, so the
                // signature covers the original bytes.
                var dataToSign = new CadesSignedDataClass
                {
                    ContentEncoding = CADESCOM_CONTENT_ENCODING_TYPE.CADESCOM_BASE64_TO_BINARY,
                    Content = Convert.ToBase64String(bytesToSign)
                };
                // Up to 3 retries, 5 seconds apart, so at most 4 attempts; any exception triggers
                // a retry, and the last failure reaches the catch below. With OCSP the CAdES-X
                // Long Type 1 form embeds revocation data, otherwise CAdES-T carries only the time
                // stamp.
                return Convert.FromBase64String(Policy<string>.Handle<Exception>().WaitAndRetry(3, sleep => TimeSpan.FromSeconds(5))
                    .Execute(() => dataToSign.SignCades(new CPSignerClass
                    {
                        Certificate = certificate,
                        TSAAddress = tsaAddress,
                        Options = CAPICOM.CAPICOM_CERTIFICATE_INCLUDE_OPTION.CAPICOM_CERTIFICATE_INCLUDE_END_ENTITY_ONLY
                    }, useOcsp ? CADESCOM_CADES_TYPE.CADESCOM_CADES_X_LONG_TYPE_1 : CADESCOM_CADES_TYPE.CADESCOM_CADES_T, detached, CAdESCOM.CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64)));
            }
            catch (Exception e)
            {
                throw new Exception("Ошибка подписи данных со штампом времени: " + e.Message, e);
            }
        }
    }
}
