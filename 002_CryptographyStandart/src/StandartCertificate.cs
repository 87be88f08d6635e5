/*
 * Wraps an X509Certificate2 behind the CommonCertificate contract and derives usage flags from its
 * extensions. Every constructor path and each Import call ends in LoadKeyUsageExtensions. That
 * method rebuilds the extension list, the OIDs flag set and the enhanced key usage reference from
 * the current certificate. The flag properties and HasEnhancedUsage read only that cached state.
 * Validation is handed to StandartCertificateCheckResult through CheckImpementation, and the
 * subject string is rebuilt with its components in reversed order.
 */
using System;
using System.Runtime.Versioning;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CryptographyInterface;

namespace CryptographyStandart
{
    /// <summary>
    /// Объект с сертификатом, реализующий стандартный интерфейс.
    /// </summary>
    public class StandartCertificate : CommonCertificate
    {
        /// <inheritdoc />
        public override string SubjectNameString => _certificate.SubjectName.Name;

        /// <inheritdoc />
        public override string SerialNumber => _certificate.SerialNumber;

        /// <inheritdoc />
        public override bool Valid => _certificate.Verify();

        /// <summary>
        /// The field is readonly, so the Import methods call Import on this same object instead of
        /// replacing it, and Certificate keeps returning that object.
        /// </summary>
        private readonly X509Certificate2 _certificate;

        /// <summary>
        /// Скрытый конструктор.
        /// </summary>
        /// <param name="certificate"></param>
        internal StandartCertificate(X509Certificate2 certificate)
        {
            _certificate = certificate;
            // Must follow the assignment because LoadKeyUsageExtensions reads _certificate; the
            // field initializer for _extensions has already run, so the list exists here.
            LoadKeyUsageExtensions();
        }

        /// <summary>
        /// Сертификат
        /// </summary>
        public X509Certificate2 Certificate => _certificate;

        /// <summary>
        /// Дата начала действия
        /// </summary>
        public override DateTime ValidFrom => _certificate.NotBefore;

        /// <summary>
        /// Дата окончания действия
        /// </summary>
        public override DateTime ValidTo => _certificate.NotAfter;

        /// <summary>
        /// Данные сертификата
        /// </summary>
        public override byte[] RawData => _certificate.RawData;

        /// <summary>
        /// Receives every extension of the current certificate in enumeration order and is cleared
        /// and refilled on each load.
        /// </summary>
        private List<X509Extension> _extensions = new List<X509Extension>(); // Список расширений
        /// <summary>
        /// Bit set built with |=; zero means none of the recognized OIDs was found.
        /// </summary>
        private OIDsEnum _OIDs;
        /// <summary>
        /// Null when the certificate has no enhanced key usage extension; with several such
        /// extensions it ends as the last one enumerated.
        /// </summary>
        private X509EnhancedKeyUsageExtension _enhancedKeyUsageExtension;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="encodedCertificate">Сертификат в кодировке X509.</param>
        public StandartCertificate(byte[] encodedCertificate) : this(LoadCertificate(encodedCertificate))
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="filePath">Путь к файлу сертификата.</param>
        public StandartCertificate(string filePath) : this(LoadCertificate(filePath))
        {
        }

        /// <summary>
        /// Загрузить сертификат из массива байт.
        /// </summary>
        /// <param name="encodedCertificate">Массив байт.</param>
        public void Import(byte[] encodedCertificate)
        {
            // Null is rejected before the certificate is touched, so the flags from the previous
            // load stay intact.
            if (encodedCertificate == null)
            {
                throw new ArgumentNullException(nameof(encodedCertificate));
            }

            _certificate.Import(encodedCertificate);
            // Flags are re-derived from the newly imported contents; without this call OIDs would
            // still describe the previous certificate.
            LoadKeyUsageExtensions();
        }

        /// <summary>
        /// Загрузить сертификат из файла.
        /// </summary>
        /// <param name="filePath">Путь к файлу.</param>
        public void Import(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            _certificate.Import(filePath);
            // Same re-derivation as the byte-array overload.
            LoadKeyUsageExtensions();
        }

        /// <summary>
        /// Загрузить сертификат из массива байт, внутренняя реализация.
        /// </summary>
        /// <param name="encodedCertificate">Сертификат в кодировке X509.</param>
        private static X509Certificate2 LoadCertificate(byte[] encodedCertificate)
        {
            // The null check sits outside the try, so callers get ArgumentNullException unwrapped,
            // while any parsing failure in the X509Certificate2 constructor becomes
            // LoadCertificateException with the original as inner exception.
            if (encodedCertificate == null)
            {
                throw new ArgumentNullException(nameof(encodedCertificate));
            }

            try
            {
                return new X509Certificate2(encodedCertificate);
            }
            catch (Exception e)
            {
                throw new LoadCertificateException(e);
            }
        }

        /// <summary>
        /// Загрузить сертификат из файла, внутренняя реализация.
        /// </summary>
        /// <param name="filePath">Путь к файлу.</param>
        private static X509Certificate2 LoadCertificate(string filePath)
        {
            // Same split as the byte overload: a null path throws directly, and file or format
            // errors become LoadCertificateException.
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            try
            {
                return new X509Certificate2(filePath);
            }
            catch (Exception e)
            {
                throw new LoadCertificateException(e);
            }
        }

        /// <summary>
        /// Загрузить расширения.
        /// </summary>
        private void LoadKeyUsageExtensions()
        {
            // Flags and the usage extension of a previously imported certificate are dropped too.
            _extensions.Clear();
            _OIDs = 0;
            _enhancedKeyUsageExtension = null;
            // First pass: keeps every extension and sets a flag when the extension's own OID
            // string matches one of the two recognized values exactly, using an ordinal comparison
            // with no trimming.
            var extensionEnumerator = _certificate.Extensions.GetEnumerator();
            X509Extension extension;
            while (extensionEnumerator.MoveNext())
            {
                extension = extensionEnumerator.Current;
                _extensions.Add(extension);
                if (extension.Oid.Value.Equals("1.2.643.100.111"))
                {
                    _OIDs |= OIDsEnum.CommuniCrypt;
                }
                else if (extension.Oid.Value.Equals("1.2.643.100.112"))
                {
                    _OIDs |= OIDsEnum.ViPNet;
                }
            }

            // Second pass looks only at enhanced key usage extensions, which the Extensions
            // collection returns as X509EnhancedKeyUsageExtension instances; flags from every such
            // extension accumulate.
            var enhancedKeyUsageExtensionEnumerator = _certificate.Extensions.GetEnumerator();
            while (enhancedKeyUsageExtensionEnumerator.MoveNext())
            {
                X509Extension ext = enhancedKeyUsageExtensionEnumerator.Current;
                var extEnhancedKeyUsage = ext as X509EnhancedKeyUsageExtension;
                if (extEnhancedKeyUsage == null)
                    continue;
                _enhancedKeyUsageExtension = extEnhancedKeyUsage;
                var oidEnumerator = _enhancedKeyUsageExtension.EnhancedKeyUsages.GetEnumerator();
                while (oidEnumerator.MoveNext())
                {
                    var oid = oidEnumerator.Current;

                    // Example: a certificate whose usage list holds "1.2.643.2.2.34.6" and that
                    // also carries the extension "1.2.643.100.111" ends with Customer plus the
                    // flag set in the first pass.
                    if (oid.Value.Equals("1.2.643.2.2.34.6"))
                    {
                        _OIDs |= OIDsEnum.Customer; // Клиент
                    }
                    else if (oid.Value.Equals("1.2.643.2.2.34.2"))
                    {
                        _OIDs |= OIDsEnum.FSTEK;
                    }
                }
            }
        }

        /// <inheritdoc />
        public override OIDsEnum OIDs => _OIDs;

        /// <inheritdoc />
        public override bool IsWorkingWithClient => (_OIDs & OIDsEnum.Customer) == OIDsEnum.Customer;

        /// <inheritdoc />
        public override bool IsQualified => (_OIDs & (OIDsEnum.Customer | OIDsEnum.CommuniCrypt | OIDsEnum.ViPNet)) == (OIDsEnum.Customer | OIDsEnum.CommuniCrypt | OIDsEnum.ViPNet);

        /// <inheritdoc />
        public override bool IsWorkingWithFSFR => (_OIDs & OIDsEnum.Customer) == OIDsEnum.Customer;

        /// <inheritdoc />
        [Obsolete("Используйте флаги OIDs")]
        public override bool HasEnhancedUsage(string oid)
        {
            // A null oid throws, and a certificate without the usage extension throws
            // CryptoException instead of returning false.
            if (null == oid)
            {
                throw new ArgumentNullException(nameof(oid));
            }

            if (null == _enhancedKeyUsageExtension)
            {
                throw new CryptoException("У сертификата отсутствует расширение X509EnhancedKeyUsageExtension.");
            }

            var hasEnhancedUsage = false;

            // Linear scan with an exact ordinal match on the dotted value that stops at the first
            // hit.
            var oidEnumerator = _enhancedKeyUsageExtension.EnhancedKeyUsages.GetEnumerator();
            while (oidEnumerator.MoveNext())
            {
                var enhancedUsage = oidEnumerator.Current;

                if (enhancedUsage.Value.Equals(oid))
                {
                    hasEnhancedUsage = true;
                    break;
                }
            }

            return hasEnhancedUsage;
        }

        /// <summary>
        /// Выполнить проверку сертификата.
        /// </summary>
        /// <param name="offline">Проверка в режиме offline.</param>
        /// <returns>Результат проверки.</returns>
        protected override CertificateCheckResult CheckImpementation(bool offline)
        {
            // Each call builds a fresh result; offline restricts revocation checking inside Build
            // to locally cached data.
            StandartCertificateCheckResult checkResult = new StandartCertificateCheckResult(this);
            checkResult.Build(offline);
            return checkResult;
        }

        #region To string

        /// <summary>
        /// Takes the multi-line form of the subject, with one component per line, and hands it to
        /// ReverseSubject.
        /// </summary>
        public override string GetSubject => ReverseSubject(_certificate.SubjectName.Format(true));

        /// <inheritdoc />
        protected override string GetOIDsString()
        {
            // Joins the values of every usage OID across all enhanced key usage extensions with
            // commas, for example "1.1" and "1.2" give "1.1,1.2". It also points
            // _enhancedKeyUsageExtension at the last such extension found.
            var result = "";
            var enhancedKeyUsageExtensionEnumerator = _certificate.Extensions.GetEnumerator();
            while (enhancedKeyUsageExtensionEnumerator.MoveNext())
            {
                X509Extension ext = enhancedKeyUsageExtensionEnumerator.Current;
                var extEnhancedKeyUsage = ext as X509EnhancedKeyUsageExtension;
                if (extEnhancedKeyUsage == null)
                    continue;
                _enhancedKeyUsageExtension = extEnhancedKeyUsage;
                var _oidEnumerator = _enhancedKeyUsageExtension.EnhancedKeyUsages.GetEnumerator();
                while (_oidEnumerator.MoveNext())
                {
                    var oidS = _oidEnumerator.Current;
                    result = result + oidS.Value + ",";
                }
            }

            // Guards Substring: with no usages the string is empty and there is no trailing comma
            // to cut.
            if (result.Length > 0)
                result = result.Substring(0, result.Length - 1);
            return result;
        }

        /// <summary>
        /// Splits on CRLF, walks the pieces from last to first and joins the non-empty ones with ",
        /// ". Example: "CN=A\r\nO=B\r\n" splits into "CN=A", "O=B" and "", and becomes "O=B, CN=A".
        /// </summary>
        private string ReverseSubject(string subject)
        {
            string res = string.Empty;
            string[] arSubjectElements = subject.Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = arSubjectElements.Length - 1; i >= 0; i--)
            {
                string t = arSubjectElements[i];
                if (t.Length > 0)
                {
                    if (res.Length == 0)
                        res = t;
                    else
                        res += ", " + t;
                }
            }
            return res;
        }

        /// <inheritdoc />
        protected override void ShowImpementation()
        {
            // Shows the system certificate dialog for the wrapped certificate.
            X509Certificate2UI.DisplayCertificate(_certificate);
        }

        #endregion To string
    }
}
