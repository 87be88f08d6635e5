using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace Security.Tests.App
{
    /// <summary>
    /// The stand-in server (stubs/PhotonServer) in its own process on a free 127.0.0.1 port, with a temp data folder
    /// holding one user, and the app settings that point the program at it.
    /// </summary>
    public sealed class AppCoreServer : IDisposable
    {
        public const string Login = "ivanov", Password = "pa:ss", AltCode = "abcd12345678";

        private readonly Process _process;

        public AppCoreServer()
        {
            DataFolder = AppCoreTemp.Create();
            File.WriteAllText(Path.Combine(DataFolder, "users.json"),
                $"[{{\"id\":\"u1\",\"login\":\"{Login}\",\"password\":\"{Password}\",\"altCode\":\"{AltCode}\",\"fullName\":\"Иванов Иван Иванович\"}}]");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Token lifetime 20 s is below the client's 30 s margin, so every token request goes through a refresh.
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PhotonServer.exe");
            _process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port} \"{DataFolder}\" 20")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginErrorReadLine();
            var started = Task.Run(() => _process.StandardOutput.ReadLine());
            if (!started.Wait(TimeSpan.FromSeconds(30)) || started.Result?.StartsWith("PhotonServer listening") != true)
                throw new InvalidOperationException("PhotonServer did not start: " + (started.IsCompleted ? started.Result : "timeout"));
            Task.Run(() => { while (_process.StandardOutput.ReadLine() != null) { } });

            Url = $"http://127.0.0.1:{port}";
            AppCoreSettings.Set("PhotonApi", Url);
            AppCoreSettings.Set("RooxIdentityProvider", Url);
            AppCoreSettings.Set("PhotonApiHttpClientTimeout", "30");
        }

        public string Url { get; }
        public string DataFolder { get; }

        public void Dispose()
        {
            try { _process.Kill(); } catch (InvalidOperationException) { }
            _process.Dispose();
        }
    }

    /// <summary>
    /// Test-time app settings: written into the test domain's config file, then re-read. Mono's RefreshSection does
    /// not re-read a loaded file, so under Mono the cached configuration is dropped instead.
    /// </summary>
    public static class AppCoreSettings
    {
        private static readonly object Lock = new object();

        public static void Set(string key, string value)
        {
            lock (Lock)
            {
                var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                config.AppSettings.Settings.Remove(key);
                config.AppSettings.Settings.Add(key, value);
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
                configSystem?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(configSystem, null);
            }
        }
    }

    public static class AppCoreTemp
    {
        public static string Create()
        {
            var dir = Path.Combine(Path.GetTempPath(), "appcore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
