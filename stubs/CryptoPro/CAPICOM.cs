// Stand-in for the CAPICOM COM library (CryptoPro/Microsoft CAPICOM interop): only the members the
// project calls. The store is read through X509Store; certificates are identified by serial number.
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CAPICOM
{
    public enum CAPICOM_STORE_LOCATION
    {
        CAPICOM_LOCAL_MACHINE_STORE = 1,
        CAPICOM_CURRENT_USER_STORE = 2
    }

    public enum CAPICOM_STORE_OPEN_MODE
    {
        CAPICOM_STORE_OPEN_READ_ONLY = 0
    }

    public enum CAPICOM_CERTIFICATE_INCLUDE_OPTION
    {
        CAPICOM_CERTIFICATE_INCLUDE_END_ENTITY_ONLY = 2
    }

    public interface ICertificate
    {
        string SerialNumber { get; }
    }

    /// <summary>A certificate; it wraps an X509Certificate2 (from a store, or imported from Base64).</summary>
    public class CertificateClass : ICertificate
    {
        public CertificateClass()
        {
        }

        internal CertificateClass(X509Certificate2 certificate)
        {
            X509 = certificate;
        }

        internal X509Certificate2 X509 { get; private set; }

        public string SerialNumber => X509.SerialNumber;

        public void Import(string encodedCertificate)
        {
            X509 = new X509Certificate2(System.Convert.FromBase64String(encodedCertificate));
        }
    }

    public interface Store
    {
        void Open(CAPICOM_STORE_LOCATION storeLocation, string storeName, CAPICOM_STORE_OPEN_MODE openMode);
        IEnumerable Certificates { get; }
        void Close();
    }

    /// <summary>A system store read through X509Store; Certificates is a copy taken at Open.</summary>
    public class StoreClass : Store
    {
        private List<ICertificate> _certificates = new List<ICertificate>();

        public IEnumerable Certificates => _certificates;

        public void Open(CAPICOM_STORE_LOCATION storeLocation, string storeName, CAPICOM_STORE_OPEN_MODE openMode)
        {
            var store = new X509Store(storeName, storeLocation == CAPICOM_STORE_LOCATION.CAPICOM_LOCAL_MACHINE_STORE
                ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                _certificates = new List<ICertificate>();
                foreach (X509Certificate2 certificate in store.Certificates)
                    _certificates.Add(new CertificateClass(certificate));
            }
            finally
            {
                store.Close();
            }
        }

        public void Close()
        {
            _certificates = new List<ICertificate>();
        }
    }
}
