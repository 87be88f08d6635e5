/*
 * Implements ICertificateStore over one named X509Store at a given location. Each lookup opens the
 * system store only for the call and closes it in a finally block, turning unexpected failures
 * into CertificateStoreException. Results are wrapped in StandartCertificate. A separate CAPICOM
 * lookup returns COM certificate objects. Static members load revocation lists into the Root
 * stores of both the default location and the local machine.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CAPICOM;
using CryptographyInterface;

namespace CryptographyStandart
{
    /// <summary>
    /// Справочник сертификатов.
    /// </summary>
    public class StandartCertificateStore : ICertificateStore
    {
        /// <summary>
        /// Static and writable, so it is shared by the whole process. The one-argument constructor
        /// reads it at construction time, and the static CRL loading reads it on each call.
        /// </summary>
        private static StoreLocation _defaultStoreLocation = StoreLocation.CurrentUser;
        /// <summary>
        /// Fixed second target of CRL loading, independent of DefaultStoreLocation.
        /// </summary>
        private static StoreLocation StoreLocalMachine = StoreLocation.LocalMachine;

        private readonly StoreLocation _storeLocation;
        private readonly StoreName _storeName;

        /// <summary>
        /// Размещение справочника по умолчанию.
        /// </summary>
        public static StoreLocation DefaultStoreLocation { get => _defaultStoreLocation;
            set => _defaultStoreLocation = value; }

        /// <summary>
        /// Справочник сертификатов по умолчанию.
        /// </summary>
        /// <param name="storeName">Имя справочника.</param>
        public StandartCertificateStore(StoreName storeName) : this(storeName, DefaultStoreLocation)
        { }

        /// <summary>
        /// Справочник сертификатов.
        /// </summary>
        /// <param name="storeName">Имя справочника.</param>
        /// <param name="storeLocation">Размещение справочника.</param>
        public StandartCertificateStore(StoreName storeName, StoreLocation storeLocation)
        {
            _storeName = storeName;
            _storeLocation = storeLocation;
        }

        /// <inheritdoc />
        public ICommonCertificate FindCertificate(string serialNumber)
        {
            // Errors from the lookup propagate unchanged; the found certificate gets its own
            // wrapper with its flags loaded.
            return new StandartCertificate(FindStandartCertificate(serialNumber));
        }

        /// <inheritdoc />
        public List<ICommonCertificate> GetCertificates(bool validOnly = false)
        {
            // The first catch lets CertificateStoreException from GetStandartCertificates pass
            // without being wrapped twice; any other failure, such as one from a wrapper
            // constructor, is wrapped.
            try
            {
                X509Certificate2Collection standarteCertificats = GetStandartCertificates();

                // Capacity is the store size; with validOnly the list may end up shorter.
                List<ICommonCertificate> result = new List<ICommonCertificate>(standarteCertificats.Count);

                if (validOnly)
                {
                    foreach (X509Certificate2 certificate in standarteCertificats)
                    {
                        // Verify runs a chain check for each certificate, so filtering a large
                        // store can be slow.
                        if (certificate.Verify())
                        {
                            result.Add(new StandartCertificate(certificate));
                        }
                    }
                }
                else
                {
                    foreach (X509Certificate2 certificate in standarteCertificats)
                    {
                        result.Add(new StandartCertificate(certificate));
                    }
                }

                return result;
            }
            catch (CertificateStoreException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CertificateStoreException(e);
            }
        }

        /// <inheritdoc />
        public List<ICommonCertificate> FindCertificatesBySubjectName(SubjectName subjectName, bool validOnly = false)
        {
            if (subjectName == null)
                throw new ArgumentNullException(nameof(subjectName), "Не задано имя владельца сертификата");

            List<ICommonCertificate> result = new List<ICommonCertificate>();

            if (validOnly)
            {
                foreach (X509Certificate2 certificate in GetStandartCertificates())
                {
                    // Each store certificate's distinguished name is parsed into a SubjectName and
                    // compared with that type's == operator.
                    var subject = new SubjectName(certificate.SubjectName.Name);
                    if (subject == subjectName && certificate.Verify())
                        result.Add(new StandartCertificate(certificate));
                }
            }
            else
            {
                foreach (X509Certificate2 certificate in GetStandartCertificates())
                {
                    var subject = new SubjectName(certificate.SubjectName.Name);
                    if (subject == subjectName)
                        result.Add(new StandartCertificate(certificate));
                }
            }

            // An empty result is reported as CertificateNotFoundException instead of an empty
            // list, so callers must catch it.
            if (result.Count == 0)
            {
                throw new CertificateNotFoundException(string.Format("Не найдено ни одного сертификата с именем владельца {0}.", subjectName));
            }

            return result;
        }

        /// <inheritdoc />
        public void ImportCertificate(ICommonCertificate certificate)
        {
            try
            {
                // The cast means only StandartCertificate instances can be imported; any other
                // implementation raises InvalidCastException, which is wrapped in
                // CertificateStoreException. Opening for write can require extra rights at
                // LocalMachine.
                X509Store store = new X509Store(_storeName, _storeLocation);
                try
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(((StandartCertificate)certificate).Certificate);
                }
                finally
                {
                    store.Close();
                }
            }
            catch (Exception e)
            {
                throw new CertificateStoreException(e);
            }
        }

        /// <summary>
        /// Поиск сертификата в текущем справочнике.
        /// </summary>
        /// <param name="serialNumber">Серийный номер искомого сертификата.</param>
        /// <returns>Сертификат.</returns>
        public X509Certificate2 FindStandartCertificate(string serialNumber)
        {
            // CryptoException passes through as is. Everything else is wrapped in
            // CertificateStoreException, including the ArgumentNullException for a missing serial
            // number.
            try
            {
                X509Store store = new X509Store(_storeName, _storeLocation);
                try
                {
                    store.Open(OpenFlags.ReadOnly);

                    return FindStandartCertificate(serialNumber, store);
                }
                finally
                {
                    store.Close();
                }
            }
            catch (CryptoException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CertificateStoreException(e);
            }
        }

        /// <summary>
        /// Maps CurrentUser to the CAPICOM user store and any other location to the machine store,
        /// then scans the store named "My" whatever _storeName is. Serial numbers are compared
        /// case-insensitively but without removing spaces or dashes. The first match is returned
        /// after closing the store, and no match throws CertificateStoreException.
        /// </summary>
        public ICertificate FindCAPICOMCert(string serialNumber)
        {
            Store store = new StoreClass();
            CAPICOM_STORE_LOCATION storeLocation;
            if (_storeLocation == StoreLocation.CurrentUser)
                storeLocation = CAPICOM_STORE_LOCATION.CAPICOM_CURRENT_USER_STORE;
            else
                storeLocation = CAPICOM_STORE_LOCATION.CAPICOM_LOCAL_MACHINE_STORE;
            store.Open(storeLocation, "My", CAPICOM_STORE_OPEN_MODE.CAPICOM_STORE_OPEN_READ_ONLY);
            foreach (ICertificate certificate in store.Certificates)
            {
                if (certificate.SerialNumber.Equals(serialNumber, StringComparison.CurrentCultureIgnoreCase))
                {
                    store.Close();
                    return certificate;
                }
            }
            throw new CryptographyInterface.CertificateStoreException("Личный сертификат CAPICOM не найден.");
        }

        /// <summary>
        /// Поиск сертификата в указанном справочнике.
        /// </summary>
        /// <param name="serialNumber">Серийный номер искомого сертификата.</param>
        /// <param name="openedStore">Справочник.</param>
        /// <returns>Сертификат.</returns>
        private X509Certificate2 FindStandartCertificate(string serialNumber, X509Store openedStore)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentNullException(nameof(serialNumber), string.Format("Не задан серийный номер сертификата для поиска в справочнике сертификатов {0}", CommonCryptographyUtilities.GetFullStoreName(_storeName)));
            }

            // Normalizes formatting before the search: " 01 ab-cd" becomes "01ABCD".
            serialNumber = serialNumber.Replace(" ", string.Empty).Replace("-", string.Empty).ToUpper();

            // With false as the last argument, matches are returned regardless of expiry or trust;
            // when several match, the first is returned.
            X509Certificate2Collection collection = openedStore.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false);

            if (collection.Count == 0)
            {
                throw new CertificateNotFoundException(string.Format("Сертификат с серийным номером \"{0}\" не найден в справочнике сертификатов \"{1}\".", serialNumber, CommonCryptographyUtilities.GetFullStoreName(_storeName)));
            }

            return collection[0];
        }

        /// <summary>
        /// Получить все сертификаты в текущем справочнике.
        /// </summary>
        /// <returns>Коллекция сертификатов.</returns>
        private X509Certificate2Collection GetStandartCertificates()
        {
            // Any error while opening or reading the store becomes CertificateStoreException.
            try
            {
                X509Store store = new X509Store(_storeName, _storeLocation);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    // The collection is copied before Close runs in finally: under Mono Close empties it.
                    return new X509Certificate2Collection(store.Certificates);
                }
                finally
                {
                    store.Close();
                }
            }
            catch (Exception e)
            {
                throw new CertificateStoreException(e);
            }
        }

        /// <summary>
        /// Загрузить список отозванных сертификатов.
        /// </summary>
        /// <param name="crlFilePath">Путь к файлу.</param>
        public static void LoadCrl(string crlFilePath)
        {
            // The CRL is parsed by CRLContext and then added to both Root stores.
            LoadCrl(new CRLContext(crlFilePath));
        }

        /// <summary>
        /// Загрузить список отозванных сертификатов.
        /// </summary>
        /// <param name="crlData">Массив байт.</param>
        public static void LoadCrl(byte[] crlData)
        {
            LoadCrl(new CRLContext(crlData));
        }

        /// <summary>
        /// Получить список отозванных сертификатов.
        /// </summary>
        /// <param name="crlData">Массив байт.</param>
        public static void GetCrlList(byte[] crlData, ref CRLInfo crlInfo, TimeSpan timeSpan)
        {
            // Pass-through: CRLContext.GetInfo fills crlInfo from the raw CRL bytes using the
            // given time span.
            CRLContext.GetInfo(crlData, ref crlInfo, timeSpan);
        }

        /// <summary>
        /// Экспериментальный метод для контроля памяти. Загрузить список отозванных сертификатов, получить указатель на CRL-контекст.
        /// </summary>
        /// <param name="crlData">Массив байт.</param>
        /// <returns>Указатель на CRL-контекст.</returns>
        public static IntPtr LoadCRLContext(byte[] crlData)
        {
            // Returns only the hContext handle of a newly created CRLContext; the object itself is
            // not kept here.
            CRLContext crl = new CRLContext(crlData);
            return crl.hContext;
        }

        /// <summary>
        /// Загрузить список отозванных сертификатов.
        /// </summary>
        /// <param name="crl">Список отозванных сертификатов.</param>
        private static void LoadCrl(CRLContext crl)
        {
            // Loads into the default location first, then into LocalMachine, and a failure in the
            // first call stops the second. With DefaultStoreLocation set to LocalMachine, both
            // calls target the same store.
            LoadCrl(crl, DefaultStoreLocation);
            LoadCrl(crl, StoreLocalMachine);
        }

        /// <summary>
        /// Загрузить список отозванных сертификатов.
        /// </summary>
        /// <param name="crl">Список отозванных сертификатов.</param>
        private static void LoadCrl(CRLContext crl, StoreLocation storeLocation)
        {
            X509Store store = new X509Store(StoreName.Root, storeLocation);
            // Adding to Root needs read-write access; a false result from AddToStore is reported
            // as CryptoException.
            store.Open(OpenFlags.ReadWrite);
            if (!crl.AddToStore(store))
            {
                throw new CryptoException("Не удалось загрузить справочник отозванных сертификатов в хранилище.");
            }
            store.Close();
        }
    }
}
