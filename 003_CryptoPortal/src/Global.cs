using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CryptographyStandart;
using CryptoPortal.Utils;

namespace CryptoPortal
{
    /// <summary>
    /// Загруженные настройки программы и производные от них значения.
    /// </summary>
    public static class Global
    {
        private static IWebProxy _systemProxy;
        private static bool _isSystemProxySaved;

        public static Config Config { get; set; }

        /// <summary>
        /// Папка файла настроек, очереди печатных форм и баз программы (по умолчанию папка программы).
        /// </summary>
        public static string DataDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        public static string XmlConfigFullPath => Path.Combine(DataDirectory, "CryptoPortal.xml");

        public static string LkUserAltCode => Config?.LkUserAltCode;

        /// <summary>
        /// Сертификат пользователя из хранилища "Личное" по LkUserCertificateSerial; null, если не задан или не найден.
        /// </summary>
        public static X509Certificate2 X509Certificate { get; private set; }

        /// <summary>
        /// Прокси для HttpClientHandler программы (под Mono обработчик без своего Proxy не читает
        /// WebRequest.DefaultWebProxy): каждый запрос берет текущий WebRequest.DefaultWebProxy, так что
        /// прокси, сохраненный в "Параметрах", действует с первого же следующего вызова.
        /// </summary>
        public static IWebProxy Proxy { get; } = new CurrentDefaultWebProxy();

        public static string ProxyLogin { get; set; } = "";
        public static string ProxyPassword { get; set; } = "";
        public static string SmtpLogin { get; set; } = "";
        public static string SmtpPassword { get; set; } = "";

        /// <summary>
        /// Нет файла - настройки по умолчанию (файл запишется при первом сохранении).
        /// </summary>
        public static void LoadAndInitGlobalConfig(string path)
        {
            Config = File.Exists(path) ? path.DeserializeFromFileToObject<Config>() : new Config();

            DecodeCredentials(Config.ProxyCredentials, out var proxyLogin, out var proxyPassword);
            ProxyLogin = proxyLogin;
            ProxyPassword = proxyPassword;
            DecodeCredentials(Config.SmtpCredentials, out var smtpLogin, out var smtpPassword);
            SmtpLogin = smtpLogin;
            SmtpPassword = smtpPassword;

            X509Certificate = FindUserCertificate(Config.LkUserCertificateSerial);
            ApplyProxy();
        }

        /// <summary>
        /// Base64 строки "логин:пароль" (кодирование для файла настроек, не шифрование).
        /// </summary>
        public static string EncodeCredentials(string login, string password)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes((login ?? "") + ":" + (password ?? "")));
        }

        private static void DecodeCredentials(string credentials, out string login, out string password)
        {
            login = password = "";
            if (string.IsNullOrEmpty(credentials))
                return;

            var text = Encoding.UTF8.GetString(Convert.FromBase64String(credentials));
            var separator = text.IndexOf(':');
            login = separator < 0 ? text : text.Substring(0, separator);
            password = separator < 0 ? "" : text.Substring(separator + 1);
        }

        private static X509Certificate2 FindUserCertificate(string serial)
        {
            if (string.IsNullOrWhiteSpace(serial))
                return null;

            try
            {
                return new StandartCertificateStore(StoreName.My).FindStandartCertificate(serial);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// HTTP-вызовы программы (HttpClient, WebRequest) идут через WebRequest.DefaultWebProxy.
        /// </summary>
        private static void ApplyProxy()
        {
            if (!_isSystemProxySaved)
            {
                _systemProxy = WebRequest.DefaultWebProxy;
                _isSystemProxySaved = true;
            }

            if (!Config.UseProxy || string.IsNullOrEmpty(Config.ProxyHost))
            {
                WebRequest.DefaultWebProxy = _systemProxy;
                return;
            }

            var proxy = new WebProxy(Config.ProxyHost, Config.ProxyPort);
            if (!string.IsNullOrEmpty(ProxyLogin))
                proxy.Credentials = new NetworkCredential(ProxyLogin, ProxyPassword, Config.ProxyAddress);
            WebRequest.DefaultWebProxy = proxy;
        }

        private sealed class CurrentDefaultWebProxy : IWebProxy
        {
            public ICredentials Credentials
            {
                get => WebRequest.DefaultWebProxy?.Credentials;
                set => WebRequest.DefaultWebProxy.Credentials = value;
            }

            public Uri GetProxy(Uri destination) => WebRequest.DefaultWebProxy?.GetProxy(destination) ?? destination;

            public bool IsBypassed(Uri host) => WebRequest.DefaultWebProxy?.IsBypassed(host) ?? true;
        }
    }
}
