// Stand-in for the CryptoPro CAdESCOM COM library: only the members the project calls.
// Signing and verifying run over SignedCms with the private key of the signer's certificate as the
// CurrentUser/LocalMachine "My" store holds it. It reaches NO timestamp server: TSAAddress is kept
// but not used, so CAdES-T and CAdES-X Long Type 1 requests give a CAdES-BES signature without a
// timestamp.
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CAPICOM;

namespace CAdESCOM
{
    public enum CAPICOM_ENCODING_TYPE
    {
        CAPICOM_ENCODE_BASE64 = 0
    }

    public enum CADESCOM_CONTENT_ENCODING_TYPE
    {
        CADESCOM_BASE64_TO_BINARY = 1
    }

    public enum CADESCOM_CADES_TYPE
    {
        CADESCOM_CADES_BES = 1,
        CADESCOM_CADES_T = 5,
        CADESCOM_CADES_X_LONG_TYPE_1 = 0x5d
    }

    public interface CPSigner
    {
        ICertificate Certificate { get; set; }
        CAPICOM_CERTIFICATE_INCLUDE_OPTION Options { get; set; }
        string TSAAddress { get; set; }
    }

    public class CPSignerClass : CPSigner
    {
        public ICertificate Certificate { get; set; }
        public CAPICOM_CERTIFICATE_INCLUDE_OPTION Options { get; set; }
        public string TSAAddress { get; set; }
    }

    public class CadesSignedDataClass
    {
        private SignedCms _signedCms;

        public CADESCOM_CONTENT_ENCODING_TYPE ContentEncoding { get; set; }

        public string Content { get; set; }

        public string SignCades(CPSigner signer, CADESCOM_CADES_TYPE cadesType, bool detached, CAPICOM_ENCODING_TYPE encodingType)
        {
            _signedCms = new SignedCms(new ContentInfo(ContentBytes()), detached);
            return CoSignCades(signer, cadesType, encodingType);
        }

        public string CoSignCades(CPSigner signer, CADESCOM_CADES_TYPE cadesType, CAPICOM_ENCODING_TYPE encodingType)
        {
            if (_signedCms == null)
                throw new InvalidOperationException("Нет подписанного сообщения для добавления подписи.");
            var cmsSigner = new CmsSigner(FindStoreCertificate(((CertificateClass)signer.Certificate).X509))
            {
                IncludeOption = signer.Options == CAPICOM_CERTIFICATE_INCLUDE_OPTION.CAPICOM_CERTIFICATE_INCLUDE_END_ENTITY_ONLY
                    ? X509IncludeOption.EndCertOnly : X509IncludeOption.ExcludeRoot
            };
            cmsSigner.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.Now));
            _signedCms.ComputeSignature(cmsSigner, true);
            return Convert.ToBase64String(_signedCms.Encode());
        }

        public void VerifyCades(string signedMessage, CADESCOM_CADES_TYPE cadesType, bool detached)
        {
            var signedCms = detached ? new SignedCms(new ContentInfo(ContentBytes()), true) : new SignedCms();
            signedCms.Decode(Convert.FromBase64String(signedMessage));
            // CheckSignature(true) checks the signature only, not the signer's certificate chain,
            // whereas CAdESCOM's VerifyCades also builds and checks that chain.
            signedCms.CheckSignature(true);
            _signedCms = signedCms;
        }

        private byte[] ContentBytes()
        {
            return ContentEncoding == CADESCOM_CONTENT_ENCODING_TYPE.CADESCOM_BASE64_TO_BINARY
                ? Convert.FromBase64String(Content)
                : Encoding.Unicode.GetBytes(Content);
        }

        /// <summary>The same certificate as the "My" store holds it (with its private key), else the given one.</summary>
        private static X509Certificate2 FindStoreCertificate(X509Certificate2 certificate)
        {
            if (certificate.HasPrivateKey)
                return certificate;
            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                var store = new X509Store(StoreName.My, location);
                store.Open(OpenFlags.ReadOnly);
                try
                {
                    foreach (X509Certificate2 candidate in store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false))
                        if (candidate.HasPrivateKey)
                            return candidate;
                }
                finally
                {
                    store.Close();
                }
            }
            return certificate;
        }
    }
}
