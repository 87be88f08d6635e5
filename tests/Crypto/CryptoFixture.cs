using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Security.Tests.Crypto
{
    [CollectionDefinition("Crypto")]
    public class CryptoCollection : ICollectionFixture<CryptoFixture>
    {
    }

    /// <summary>
    /// Makes self-signed RSA certificates with openssl and puts them with their keys into the
    /// CurrentUser "My" store (certmgr, as Mono needs); removes them afterwards.
    /// Signer and Second share one subject and are trusted roots, as a verified signer must be; Third
    /// has another subject and is not trusted.
    /// </summary>
    public sealed class CryptoFixture : IDisposable
    {
        public const string Password = "test";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "crypto-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Token = Guid.NewGuid().ToString("N").Substring(0, 10);
        public readonly X509Certificate2 Signer, Second, Third;

        public CryptoFixture()
        {
            Directory.CreateDirectory(Dir);
            var subject = $"/CN=Иванов Иван {Token}/O=ООО Ромашка/L=Москва/ST=77 Москва/C=RU" +
                          "/1.2.643.100.1=1027700132195/1.2.643.3.131.1.1=007707083893/1.2.643.100.3=12345678901/unstructuredName=portal-1";
            Signer = MakeInStore("signer", subject, StoreLocation.CurrentUser, "-addext", "extendedKeyUsage=1.3.6.1.5.5.7.3.4,1.2.643.2.2.34.6",
                "-addext", "1.2.643.100.111=ASN1:UTF8String:CSP", "-addext", "1.2.643.100.112=ASN1:UTF8String:CA");
            Second = MakeInStore("second", subject);
            Third = MakeInStore("third", $"/CN=Петров Пётр/O=АО Василёк {Token}/C=RU");
            SetInStore(StoreName.Root, true, Signer, Second);
        }

        /// <summary>
        /// Make, then certmgr into "My" of the location. Mono's store drops a key one of whose CRT numbers is a byte short
        /// (about one key in fifty: "Incomplete private key - missing CRT"); such a key is made anew.
        /// </summary>
        public X509Certificate2 MakeInStore(string name, string subject, StoreLocation location = StoreLocation.CurrentUser, params string[] extra)
        {
            var storeArgs = location == StoreLocation.LocalMachine ? new[] { "-m", "My" } : new[] { "My" };
            while (true)
            {
                var certificate = Make(name, subject, extra);
                Run("certmgr", new[] { "-add", "-c" }.Concat(storeArgs).Concat(new[] { CrtPath(name) }).ToArray());
                Run("certmgr", new[] { "-importKey", "-c", "-p", Password }.Concat(storeArgs).Concat(new[] { Path.Combine(Dir, name + ".pfx") }).ToArray());
                var store = new X509Store(StoreName.My, location);
                store.Open(OpenFlags.ReadOnly);
                var found = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false);
                store.Close();
                if (found.Count > 0 && found[0].HasPrivateKey)
                    return certificate;
                Remove(certificate, location);
            }
        }

        public string CrtPath(string name) => Path.Combine(Dir, name + ".crt");

        /// <summary>Makes name.crt/.key/.pfx in Dir and returns the public certificate.</summary>
        public X509Certificate2 Make(string name, string subject, params string[] extra)
        {
            var args = new System.Collections.Generic.List<string> { "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-utf8",
                "-days", "30", "-subj", subject, "-keyout", Path.Combine(Dir, name + ".key"), "-out", CrtPath(name) };
            args.AddRange(extra);
            Run("openssl", args.ToArray());
            Run("openssl", "pkcs12", "-export", "-legacy", "-in", CrtPath(name), "-inkey", Path.Combine(Dir, name + ".key"),
                "-out", Path.Combine(Dir, name + ".pfx"), "-passout", "pass:" + Password);
            return new X509Certificate2(CrtPath(name));
        }

        /// <summary>Adds the certificate to a CurrentUser store for the length of the action.</summary>
        public static void WithStore(StoreName storeName, X509Certificate2 certificate, Action action)
        {
            SetInStore(storeName, true, certificate);
            try
            {
                action();
            }
            finally
            {
                SetInStore(storeName, false, certificate);
            }
        }

        /// <summary>Adds the certificates to a CurrentUser store, or takes them out.</summary>
        public static void SetInStore(StoreName storeName, bool present, params X509Certificate2[] certificates)
        {
            var store = new X509Store(storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (var certificate in certificates)
                if (present) store.Add(certificate); else store.Remove(certificate);
            store.Close();
        }

        public static void Run(string file, params string[] args)
        {
            var info = new ProcessStartInfo(file, string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{file} failed: {error}{output.Result}");
            }
        }

        public void Dispose()
        {
            SetInStore(StoreName.Root, false, Signer, Second);
            foreach (var certificate in new[] { Signer, Second, Third })
                Remove(certificate);
            Directory.Delete(Dir, true);
        }

        public static void Remove(X509Certificate2 certificate, StoreLocation location = StoreLocation.CurrentUser)
        {
            var store = new X509Store(StoreName.My, location);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
            store.Close();
            // certmgr keeps each key in a container named by Mono.Security's certificate hash.
            var monoCertificate = Type.GetType("Mono.Security.X509.X509Certificate, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            var hash = (byte[])monoCertificate.GetProperty("Hash").GetValue(Activator.CreateInstance(monoCertificate, certificate.RawData));
            var container = new CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", ""), 
                Flags = CspProviderFlags.UseExistingKey | (location == StoreLocation.LocalMachine ? CspProviderFlags.UseMachineKeyStore : 0) };
            try
            {
                using (var key = new RSACryptoServiceProvider(container))
                    key.PersistKeyInCsp = false;
            }
            catch (CryptographicException)
            {
                // the key Mono could not read is left behind
            }
        }
    }
}
