/*
 * Exercises the program's settings file, participant checks, print-form queue, document-job
 * service and sign-in, against the local server that AppCoreServer starts once and shares with
 * every test in the class. xUnit builds a new class instance for each test. The constructor gives
 * each test a fresh temp data folder and a default Config, and Dispose restores the previous data
 * folder. Global and the app settings are static, so tests that change them (proxy, server URLs,
 * identity provider) undo the change in finally blocks. Later tests then reach the server directly
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal;
using CryptoPortal.Extensions;
using CryptoPortal.Helpers;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DocumentJobsProcessing;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Logic.Services;
using CryptoPortal.Photon;
using CryptoPortal.Services;
using CryptoPortal.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Pelsalio;
using Security.Tests.Base;
using Security.Tests.LogicJobs;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>Tests that change Global (settings, data folder) share this collection, so they never run in parallel.</summary>
    [CollectionDefinition("CryptoPortal.Global")]
    public sealed class GlobalStateCollection
    {
    }

    /// <summary>
    /// Global is static and the constructor rewrites it, so every test in this collection runs one
    /// at a time. The server fixture is made once and shared across the class's tests.
    /// </summary>
    [Collection("CryptoPortal.Global")]
    public sealed class AppCoreTests : IClassFixture<AppCoreServer>, IDisposable
    {
        private readonly AppCoreServer _server;
        /// <summary>
        /// Read when the field is initialised, before the constructor replaces
        /// Global.DataDirectory, so Dispose can put the old value back.
        /// </summary>
        private readonly string _oldDataDirectory = Global.DataDirectory;
        /// <summary>
        /// A new empty folder for each test instance, so the settings file and print-form queue
        /// file written by one test are not seen by the next.
        /// </summary>
        private readonly string _dataDirectory = AppCoreTemp.Create();

        public AppCoreTests(AppCoreServer server)
        {
            _server = server;
            Global.DataDirectory = _dataDirectory;
            // Resets settings to their defaults for every test. Tests below read values such as
            // MaxTryGetPrintFormAttempts from Global.Config.
            Global.Config = new Config();
        }

        public void Dispose() => Global.DataDirectory = _oldDataDirectory;

        [Fact]
        public void SettingsFileKeepsParticipantsCredentialsAndProxy()
        {
            // Kept so the end of the test can check that turning the proxy off restores this same
            // default proxy object.
            var systemProxy = WebRequest.DefaultWebProxy;
            // The data folder is new, so the loaded settings are expected to be the defaults:
            // interval 60 and no organizations.
            Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
            Assert.Equal(60, Global.Config.Interval);
            Assert.Empty(Global.Config.Sed2Organizations);

            var organization = new Sed2Organization { OrganizationInfo = new Sed2OrganizationInfo("abcd12345000", "ООО Ромашка", "Ромашка"), DirSend = "/out" };
            // One general user plus, below, one specific user with its own receive folder. After
            // reloading, GetAllUsers must give both codes in this order.
            organization.AddUsers(new[] { new Sed2User { Code = "abcd12345678", Name = "Иванов Иван Иванович" } });
            var user = Sed2UserWithSpecWorkInfo.CreateInstance(new Sed2User { Code = "abcd12345679", Name = "Петров Пётр Петрович" }, organization.OrganizationInfo);
            user.DirReceive = "/in/petrov";
            organization.AddSpecificUser(user);
            Global.Config.Sed2Organizations.Add(organization);
            Global.Config.Interval = 120;
            Global.Config.LkUserAltCode = "abcd12345678";
            Global.Config.LkUserCertificateSerial = "00DEADBEEF";
            Global.Config.UseProxy = true;
            Global.Config.ProxyHost = "proxy.test";
            Global.Config.ProxyPort = 3128;
            Global.Config.ProxyAddress = "CORP";
            // A password holding a colon and a space, and an empty SMTP password, check that
            // encoding and decoding keep separators and empty values (see the tuple asserted after
            // reload).
            Global.Config.ProxyCredentials = Global.EncodeCredentials("proxyuser", "p:w d");
            Global.Config.SmtpCredentials = Global.EncodeCredentials("mailer", "");
            Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
            try
            {
                // Cleared so the next load must rebuild everything from the file rather than reuse
                // the object in memory.
                Global.Config = null;
                Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);

                var loaded = Assert.Single(Global.Config.Sed2Organizations);
                Assert.Equal(("abcd12345000", "ООО Ромашка", "Ромашка", "/out"),
                    (loaded.OrganizationInfo.Code, loaded.OrganizationInfo.Name, loaded.OrganizationInfo.ShortName, loaded.DirSend));
                Assert.Equal(new[] { "abcd12345678", "abcd12345679" }, loaded.GetAllUsers().Select(x => x.Code));
                var loadedUser = Assert.Single(loaded.SpecificUsers);
                Assert.Equal(("Петров Пётр Петрович", "/in/petrov"), (loadedUser.Name, loadedUser.DirReceive));
                Assert.Equal((120, "abcd12345678"), (Global.Config.Interval, Global.LkUserAltCode));
                Assert.Equal(("proxyuser", "p:w d", "mailer", ""), (Global.ProxyLogin, Global.ProxyPassword, Global.SmtpLogin, Global.SmtpPassword));
                Assert.Null(Global.X509Certificate);

                var proxy = WebRequest.DefaultWebProxy;
                Assert.Equal(new Uri("http://proxy.test:3128/"), proxy.GetProxy(new Uri("http://example.org/")));
                Assert.Equal("CORP", ((NetworkCredential)proxy.Credentials).Domain);
            }
            finally
            {
                // Turns the proxy off and saves that, so later tests in the collection are not
                // routed to proxy.test. The assertion after the finally block expects the original
                // default proxy back.
                Global.Config.UseProxy = false;
                Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
                Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
            }

            Assert.Same(systemProxy, WebRequest.DefaultWebProxy);
        }

        /// <summary>
        /// Config holds organization C1 "Первая" with user U1. A null userCode means an
        /// organization is checked, otherwise a user of C1. Row two fails because "c1" clashes with
        /// C1 ignoring case. Row four passes because an organization keeps its own code. With
        /// users, U1 clashes for a new user but not for U1 itself, U2 is free, and an empty user
        /// code with an empty name fails.
        /// </summary>
        [Theory]
        [InlineData(false, null, "", "Новая", false)]
        [InlineData(false, null, "c1", "Другая", false)]
        [InlineData(false, null, "C2", "Новая", true)]
        [InlineData(true, null, "C1", "Первая", true)]
        [InlineData(false, "", "C1", "Первая", false)]
        [InlineData(false, "U1", "C1", "Первая", false)]
        [InlineData(false, "U2", "C1", "Первая", true)]
        [InlineData(true, "U1", "C1", "Первая", true)]
        public void ParticipantNeedsNameAndUniqueCode(bool editExisting, string userCode, string code, string name, bool expected)
        {
            var config = new Config();
            var organization = new Sed2Organization { OrganizationInfo = new Sed2OrganizationInfo("C1", "Первая") };
            var existingUser = Sed2UserWithSpecWorkInfo.CreateInstance(new Sed2User { Code = "U1", Name = "Иванов" }, organization.OrganizationInfo);
            organization.AddSpecificUser(existingUser);
            config.Sed2Organizations.Add(organization);
            // Editing passes the object already in the config; otherwise a new organization, or a
            // new user bound to C1's info, is checked against the config.
            ISed2ClientInteractionEntity entity = userCode == null
                ? editExisting ? organization : new Sed2Organization()
                : editExisting ? existingUser : Sed2UserWithSpecWorkInfo.CreateInstance(new Sed2User(), organization.OrganizationInfo);

            var result = config.CheckNameAndCodeClientInteraction(entity, new Sed2OrganizationInfo(code, name),
                new Sed2User { Code = userCode, Name = userCode == "" ? "" : "Пользователь" });

            Assert.Equal(expected, result.IsCorrect);
            // A message is expected exactly when the check fails.
            Assert.Equal(expected, string.IsNullOrEmpty(result.Message));
        }

        [Fact]
        public void PrintFormQueueFileSurvivesRestart()
        {
            var ids = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            // The token is cancelled before Start, so the queued forms are not downloaded. They
            // stay in the queue file for the restart check.
            var pool = new PrintFormTasksPool(new FakePhotonService(), NewFilesManager());
            pool.Start(1, new FakeJournal(), new CancellationToken(true));
            try
            {
                foreach (var id in ids)
                    pool.QueueTask(new PrintFormInfo { DocUniqueId = id, FilePath = _dataDirectory, TryCounter = 1 });
                // Removed by the upper-case form of its id. The restart must then list only ids[0]
                // and ids[2], so removal has to match the id regardless of case.
                PrintFormsQueueFile.RemoveFromCache(ids[1].ToUpperInvariant());

                // A second AppDomain starts with empty statics, so the ids it returns can come
                // only from the queue file in _dataDirectory.
                var domain = AppDomain.CreateDomain("restart", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var restarted = (QueueAfterRestart)domain.CreateInstanceAndUnwrap(typeof(QueueAfterRestart).Assembly.FullName, typeof(QueueAfterRestart).FullName);
                    Assert.Equal(new[] { ids[0], ids[2] }, restarted.Load(_dataDirectory));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }

                // The pool was cancelled before it started: Finish ends at once with the cancellation.
                Assert.True(Task.Run(() => Assert.Throws<OperationCanceledException>(() => pool.Finish())).Wait(TimeSpan.FromSeconds(15)), "Finish blocked");
            }
            finally
            {
                // Clears all three ids from the cache, whatever the test did, so no test entries
                // remain for other tests.
                foreach (var id in ids)
                    PrintFormsQueueFile.RemoveFromCache(id);
            }
        }

        [Fact]
        public async Task JobServiceReschedulesPendingJobAndDeletesDoneOne()
        {
            var photon = await SignedInPhotonService();
            // The upload has the shape the server's check requires: an .edt zip holding
            // report.edp, itself a zip holding EDINF.XML. Without it the server ends the job in
            // Error.
            var edp = new ArrayList { new CpFileData("EDINF.XML", new byte[] { 60, 97, 47, 62 }) }.Zip(5);
            var job = await photon.CreateDocumentJob(new EdtArchive { EdtName = "report.edt", EdtZip = new ArrayList { new CpFileData("report.edp", edp) }.Zip(5) });
            var sending = Path.Combine(_dataDirectory, "report.xml.tmp");
            var sentFolder = Path.Combine(_dataDirectory, "sent");
            File.WriteAllText(sending, "report");
            var service = NewJobsService(photon);
            var journal = new FakeJournal();
            // Due at once, so the first FindAndProcessDocumentJob call picks the job up.
            await service.AddJobToDbAsync(new DocumentJobInfo
            {
                DocumentJobId = job.Id, SendingFileFullName = sending, SentFileFullName = Path.Combine(sentFolder, "report.xml"),
                Client = "ООО Ромашка", NextJobStatusRequestDateTime = DateTime.UtcNow
            });

            // The server answers the first poll with the job unfinished, so the job is rescheduled
            // and the sending file stays. The second poll finds it completed: report.xml.tmp is
            // moved to sent/report.xml and the job is removed, so the third call finds no jobs.
            Assert.Equal(FindAndProcessJobStatus.Rescheduled, await service.FindAndProcessDocumentJob(journal, 0));
            Assert.True(File.Exists(sending));
            Assert.Equal(FindAndProcessJobStatus.Processed, await service.FindAndProcessDocumentJob(journal, 0));
            Assert.Equal(FindAndProcessJobStatus.NoJobs, await service.FindAndProcessDocumentJob(journal, 0));

            Assert.Equal(new[] { "report.xml" }, Directory.GetFiles(sentFolder).Select(Path.GetFileName));
            Assert.False(File.Exists(sending));
            Assert.Contains(journal.Rows, x => x.Type == LogTypes.Info && x.FileName == "report.xml");
        }

        [Fact]
        public async Task JobServiceKeepsJobWhosePollFails()
        {
            var service = NewJobsService(await SignedInPhotonService());
            var journal = new FakeJournal();
            // The server has no job with this id, so each status request for it fails.
            await service.AddJobToDbAsync(new DocumentJobInfo { DocumentJobId = 987654, SendingFileFullName = "/none/a.xml.tmp", SentFileFullName = "/none/a.xml", NextJobStatusRequestDateTime = DateTime.UtcNow });

            Assert.Equal(FindAndProcessJobStatus.Error, await service.FindAndProcessDocumentJob(journal, 0));
            // The failed job is kept but put off. The call with 3600 still finds it, while the
            // following call with 0 finds nothing due.
            Assert.Equal(FindAndProcessJobStatus.Error, await service.FindAndProcessDocumentJob(journal, 3600));
            Assert.Equal(FindAndProcessJobStatus.NoJobs, await service.FindAndProcessDocumentJob(journal, 0));
            Assert.All(journal.Rows, x => Assert.Contains("Будет выполнен повторный запрос", x.Detail));
            // One journal row per failed poll, each announcing a repeated request.
            Assert.Equal(2, journal.Rows.Count);
        }

        [Theory]
        [InlineData(IdentityProviderType.Photon)]
        [InlineData(IdentityProviderType.Roox)]
        public async Task SignInGivesAltCodeAndAuthorizesApiCalls(IdentityProviderType provider)
        {
            var (authorization, photon) = NewServices(provider);

            Assert.Equal(AppCoreServer.AltCode, await authorization.Login(AppCoreServer.Login, AppCoreServer.Password));
            // Tokens of the server live 20 s, under the 30 s margin, so each request gets a refreshed token.
            var token = await authorization.GetAccessTokenAsync();
            Assert.NotEqual(token, await authorization.GetAccessTokenAsync());
            // The server's clients.json starts as an empty list, so an authorized call returns no
            // clients.
            Assert.Empty(await photon.ClientsList());
        }

        [Theory]
        [InlineData(IdentityProviderType.Photon)]
        [InlineData(IdentityProviderType.Roox)]
        public async Task SignInAndApiCallsGoThroughTheProxySavedAfterStart(IdentityProviderType provider)
        {
            // The proxy forwards each request to the real server through a client with proxying
            // off. It records method and URL, so the test can tell which calls went through the
            // proxy.
            using (var proxy = new TestHttpServer(anyHost: true))
            using (var direct = new HttpClient(new HttpClientHandler { UseProxy = false }))
            {
                var proxied = new List<string>();
                proxy.Respond = body =>
                {
                    proxied.Add(proxy.Method + " " + proxy.RawUrl);
                    var request = new HttpRequestMessage(new HttpMethod(proxy.Method), _server.Url + new Uri(proxy.RawUrl).PathAndQuery);
                    if (body.Length > 0)
                        request.Content = new ByteArrayContent(body) { Headers = { { "Content-Type", proxy.Headers["Content-Type"] } } };
                    if (proxy.Headers["Authorization"] != null)
                        request.Headers.Add("Authorization", proxy.Headers["Authorization"]);
                    var response = direct.SendAsync(request).Result;
                    // Runs synchronously inside the proxy callback, passing back the server's
                    // status code, content type (text/plain when none) and body unchanged.
                    return ((int)response.StatusCode, response.Content.Headers.ContentType?.ToString() ?? "text/plain", response.Content.ReadAsByteArrayAsync().Result);
                };
                // Only the proxy knows this host. The services are made before the proxy is saved, as at the program's start.
                AppCoreSettings.Set("PhotonApi", "http://photon.invalid");
                AppCoreSettings.Set("RooxIdentityProvider", "http://photon.invalid");
                // Made before the proxy settings are saved and loaded, so the assertions check
                // that services created earlier pick up a proxy set later.
                var (authorization, photon) = NewServices(provider);
                Global.Config.UseProxy = true;
                Global.Config.ProxyHost = "127.0.0.1";
                Global.Config.ProxyPort = new Uri(proxy.Url).Port;
                Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
                Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
                try
                {
                    Assert.Equal(AppCoreServer.AltCode, await authorization.Login(AppCoreServer.Login, AppCoreServer.Password));
                    Assert.Empty(await photon.ClientsList());
                    // The sign-in goes out as a POST to the unresolvable host, so it can only have
                    // succeeded through the proxy.
                    Assert.Contains(proxied, x => x.StartsWith("POST http://photon.invalid/"));
                    Assert.Contains(proxied, x => x.StartsWith("GET http://photon.invalid/api/v2/clients"));
                }
                finally
                {
                    // Turns the proxy off and points both URLs back at the server, so later tests
                    // reach it directly.
                    Global.Config.UseProxy = false;
                    Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
                    Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
                    AppCoreSettings.Set("PhotonApi", _server.Url);
                    AppCoreSettings.Set("RooxIdentityProvider", _server.Url);
                }
            }
        }

        [Theory]
        [InlineData(IdentityProviderType.Photon, AppCoreServer.Login, "wrong", "Неверный логин или пароль")]
        [InlineData(IdentityProviderType.Roox, AppCoreServer.Login, "wrong", "Неверный логин или пароль")]
        [InlineData(IdentityProviderType.Roox, "petrov", AppCoreServer.Password, "Пользователь не найден")]
        public async Task RefusedSignInLeavesApiClosed(IdentityProviderType provider, string login, string password, string message)
        {
            var (authorization, photon) = NewServices(provider);

            // A wrong password gives the same message for both providers. An unknown login under
            // Roox gives "Пользователь не найден".
            var refused = await Assert.ThrowsAsync<AuthenticationException>(() => authorization.Login(login, password));
            Assert.Equal(message, refused.Message);
            // After a refused sign-in, no token is handed out, and API calls fail with a message
            // chain containing "не авторизован".
            await Assert.ThrowsAsync<AuthenticationException>(() => authorization.GetAccessTokenAsync());
            Assert.Contains("не авторизован", (await Assert.ThrowsAnyAsync<Exception>(() => photon.ClientsList())).GetFullMessage());
        }

        /// <summary>
        /// The identity provider setting is written before the container is built, so the
        /// authorization service created from it follows the chosen provider. A new container per
        /// call keeps tokens from passing between tests.
        /// </summary>
        private static (IAuthorizationService, IPhotonService) NewServices(IdentityProviderType provider)
        {
            AppCoreSettings.Set("IdentityProvider", provider.ToString());
            var services = new ServiceCollection().AddAuthorizationService().AddPhotonApiClients()
                .AddSingleton<IPhotonService, PhotonService>().BuildServiceProvider();
            return (services.GetRequiredService<IAuthorizationService>(), services.GetRequiredService<IPhotonService>());
        }

        private static async Task<IPhotonService> SignedInPhotonService()
        {
            var (authorization, photon) = NewServices(IdentityProviderType.Photon);
            await authorization.Login(AppCoreServer.Login, AppCoreServer.Password);
            return photon;
        }

        /// <summary>
        /// Builds the job service from the real processor and file manager, using the given,
        /// already signed-in Photon service.
        /// </summary>
        private static DocumentJobsService NewJobsService(IPhotonService photon)
            => new DocumentJobsService(new DocumentJobProcessor(photon, NewFilesManager(), RenteVo.Instance, new ExtendedLogSettings()));

        [Fact]
        public void PrintFormPoolReportsTheFailureOfEveryWorker()
        {
            var journal = new FakeJournal();
            var ids = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            var pool = new PrintFormTasksPool(new FakePhotonService(), NewFilesManager());
            pool.Start(1, journal, CancellationToken.None);
            try
            {
                // One slot: the second download takes the slot of the first, failed one (no tries left).
                foreach (var id in ids)
                    pool.QueueTask(new PrintFormInfo { DocUniqueId = id, FilePath = _dataDirectory, TryCounter = Global.Config.MaxTryGetPrintFormAttempts });
                // Waits for the single worker to finish both queued forms before the journal is
                // counted.
                pool.Finish();
            }
            finally
            {
                foreach (var id in ids)
                    PrintFormsQueueFile.RemoveFromCache(id);
            }

            Assert.Equal(2, journal.Rows.Count(x => x.Detail.Contains(nameof(NotSupportedException))));
        }

        /// <summary>
        /// Uses the real file system, so moves and queue files land in the test's data folder.
        /// </summary>
        private static IDocumentFilesManager NewFilesManager() => new DocumentFilesManager(new FileSystem(), RenteVo.Instance, new ExtendedLogSettings());
    }

    /// <summary>Runs in a fresh AppDomain: static state (the queue cache) as after a program restart.</summary>
    public sealed class QueueAfterRestart : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the new AppDomain. Global is set again there because statics start empty.
        /// The cancelled token keeps the pool from downloading, and LoadPrintForms fills the cache
        /// from the queue file found in dataDirectory.
        /// </summary>
        public string[] Load(string dataDirectory)
        {
            Global.DataDirectory = dataDirectory;
            Global.Config = new Config();
            var pool = new PrintFormTasksPool(new FakePhotonService(), new DocumentFilesManager(new FileSystem(), RenteVo.Instance, new ExtendedLogSettings()));
            pool.Start(1, new FakeJournal(), new CancellationToken(true));
            pool.LoadPrintForms();
            return PrintFormsQueueFile.Cache.PrintForms.Where(x => x.TryCounter == 1).Select(x => x.DocUniqueId).ToArray();
        }
    }
}
