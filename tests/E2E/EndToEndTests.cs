/*
 * Runs the program's jobs end to end against a local server process the fixture starts under mono,
 * with user and client JSON in a temporary data folder. The fixture merges the program's config
 * into the current settings and points the program at a free loopback port before the server
 * starts. Each test writes a config with one participant and its folders, builds the program's
 * container and loads the main window through reflection. It then runs processors and waits for
 * journal rows before checking folders and the server's JSON files. Private members such as
 * _uiLock, _isBusy and _intervalTimer are reached by reflection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CryptoPortal;
using CryptoPortal.Helpers;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DeclinesSearcher;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.EdtArchiveBuilder;
using CryptoPortal.Logic.Exceptions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Models;
using CryptoPortal.Utils;
using CryptoPortal.Photon;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Security.Tests.App;
using Security.Tests.Crypto;
using Xunit;

namespace Security.Tests.E2E
{
    /// <summary>
    /// The stand-in server (tokens of an hour: AppCoreServer's short ones make parallel calls refresh each other's
    /// tokens away), a signing certificate in the My store, app settings with short polling intervals.
    /// </summary>
    public sealed class EndToEndFixture : IDisposable
    {
        /// <summary>
        /// These codes match the second user and the client in the JSON written below, and
        /// PlaceOnServer uses OrgCode and OrgUserId as folder names.
        /// </summary>
        public const string OrgCode = "efgh56789000", OrgUserId = "u2", OrgUserCode = "efgh56789001";
        public readonly string DataFolder = AppCoreTemp.Create();
        public readonly CryptoFixture Certificates = new CryptoFixture();
        private readonly Process _server;

        public EndToEndFixture()
        {
            // The first user carries the sign-in credentials; the second (OrgUserId) is tied to
            // the client through its userIds.
            File.WriteAllText(Path.Combine(DataFolder, "users.json"), $"[{{\"id\":\"u1\",\"login\":\"{AppCoreServer.Login}\",\"password\":\"{AppCoreServer.Password}\",\"altCode\":\"{AppCoreServer.AltCode}\"}},"
                + $"{{\"id\":\"{OrgUserId}\",\"login\":\"petrov\",\"password\":\"x\",\"altCode\":\"{OrgUserCode}\"}}]");
            File.WriteAllText(Path.Combine(DataFolder, "clients.json"),
                $"[{{\"id\":\"{Guid.NewGuid()}\",\"code\":\"{OrgCode}\",\"fullName\":\"ООО Ромашка\",\"shortName\":\"Ромашка\",\"userIds\":[\"{OrgUserId}\"]}}]");
            // Settings first: a failure there leaves no server running (xunit does not dispose a fixture whose constructor threw).
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CryptoPortal.exe.config") };
            // Each setting from the program's own config is copied unless the test host's config
            // already defines that key, so the host's values win.
            foreach (KeyValueConfigurationElement setting in ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings)
            {
                if (ConfigurationManager.AppSettings[setting.Key] == null)
                    AppCoreSettings.Set(setting.Key, setting.Value);
            }
            // Port 0 lets the system choose a free port; the listener is stopped to release it for
            // the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            AppCoreSettings.Set("PhotonApi", $"http://127.0.0.1:{port}");
            AppCoreSettings.Set("IdentityProvider", "Photon");
            AppCoreSettings.Set("GettingDocumentJobDelaySeconds", "1");
            AppCoreSettings.Set("GettingPrintFormJobDelaySeconds", "1");

            // The server gets the port and the data folder as arguments; output is redirected so
            // its first line can be read.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PhotonServer.exe")}\" {port} \"{DataFolder}\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // A missing first line, as when the process exits at once, also fails here because
            // null is not true.
            if (_server.StandardOutput.ReadLine()?.StartsWith("PhotonServer listening") != true)
                throw new InvalidOperationException("PhotonServer did not start");
            // Reading the rest of the output in the background keeps the pipe from filling and
            // blocking the server.
            System.Threading.Tasks.Task.Run(() => _server.StandardOutput.ReadToEnd());
        }

        public void Dispose()
        {
            Certificates.Dispose();
            // Kill throws InvalidOperationException when the process has already exited, which is
            // ignored.
            try { _server.Kill(); } catch (InvalidOperationException) { }
            _server.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// The jobs as a user runs them: the program's container, its main window (loaded, not shown) as the journal,
    /// signed in, a certificate chosen, one participant with its folders.
    /// </summary>
    [Collection("CryptoPortal.Global")]
    public sealed class EndToEndTests : IClassFixture<EndToEndFixture>, IDisposable
    {
        private readonly EndToEndFixture _fixture;
        /// <summary>
        /// Global is static, so its data directory is saved here and restored in Dispose.
        /// </summary>
        private readonly string _oldDataDirectory = Global.DataDirectory;
        private readonly string _root = AppCoreTemp.Create();
        private Sed2Organization _org;
        private ServiceProvider _services;
        private frmMain _form;

        public EndToEndTests(EndToEndFixture fixture)
        {
            _fixture = fixture;
            Global.DataDirectory = Directory.CreateDirectory(Path.Combine(_root, "data")).FullName;
            _org = new Sed2Organization
            {
                OrganizationInfo = new Sed2OrganizationInfo(EndToEndFixture.OrgCode, "ООО Ромашка", "Ромашка"),
                DirSend = Dir("send"), DirSent = Dir("sent"), DirSentSign = Dir("sentSign"),
                DirReceive = Dir("in"), DirReceiveSign = Dir("inSign"), DirReceiveErr = Dir("inErr"), DirReceivePrint = Dir("inPrint")
            };
            var config = new Config { LkUserAltCode = AppCoreServer.AltCode, LkUserCertificateSerial = fixture.Certificates.Signer.SerialNumber };
            config.Sed2Organizations.Add(_org);
            // The config is written to the file and loaded back, and _org is replaced with the
            // loaded instance so later changes to it reach the running program.
            config.SaveConfigToFile(Global.XmlConfigFullPath);
            Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
            _org = Global.Config.Sed2Organizations.Single();
        }

        public void Dispose()
        {
            if (_form != null)
            {
                // Closes the window as a user would, so its own shutdown runs before the container
                // is disposed.
                Raise(_form, "OnFormClosing", new System.Windows.Forms.FormClosingEventArgs(System.Windows.Forms.CloseReason.UserClosing, false));
                // The searcher has no stop: its next poll is pushed past the test run, once a running one has saved.
                DeclinesTimer().Interval = int.MaxValue;
                // Waits up to 30 seconds for the timer to be re-enabled before stopping it for
                // good.
                SpinWait.SpinUntil(() => DeclinesTimer().Enabled, TimeSpan.FromSeconds(30));
                DeclinesTimer().Stop();
            }
            // _services stays null when a test never built a container.
            _services?.Dispose();
            Global.DataDirectory = _oldDataDirectory;
            Directory.Delete(_root, true);
        }

        private string Dir(string name) => Directory.CreateDirectory(Path.Combine(_root, name)).FullName;

        /// <summary>Program's container, signed in, main window loaded and shown.</summary>
        private CryptoPortalProcessors Start(bool signIn = true)
        {
            // Some tests build the container themselves first; it is reused here.
            _services = _services ?? new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider();
            if (signIn)
                SignIn();
            // Sign-in comes before the window loads, and Shown is raised only when signed in; the
            // restart test raises Shown itself after signing in late.
            _form = _services.GetRequiredService<frmMain>();
            Raise(_form, "OnLoad", EventArgs.Empty);
            if (signIn)
                Raise(_form, "OnShown", EventArgs.Empty);
            return _services.GetRequiredService<CryptoPortalProcessors>();
        }

        /// <summary>Off the test thread: once a window exists there, its WinForms context would take the continuations.</summary>
        private void SignIn() => System.Threading.Tasks.Task.Run(() => _services.GetRequiredService<IAuthorizationService>().Login(AppCoreServer.Login, AppCoreServer.Password)).GetAwaiter().GetResult();

        private System.Timers.Timer DeclinesTimer() => (System.Timers.Timer)typeof(DeclinesSearcher)
            .GetField("_intervalTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_services.GetRequiredService<IDeclinesSearcher>());

        /// <summary>
        /// The overload is chosen by the exact type of args: EventArgs.Empty selects
        /// OnLoad(EventArgs), FormClosingEventArgs selects OnFormClosing.
        /// </summary>
        private static void Raise(System.Windows.Forms.Form form, string method, EventArgs args) =>
            typeof(System.Windows.Forms.Form).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(form, new object[] { args });

        private T Field<T>(string name) => (T)typeof(frmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);

        /// <summary>Rows of a journal table (Журнал, Документы, Печатные формы), read under the window's lock.</summary>
        private DataRow[] Rows(string table)
        {
            // Locking on the window's own lock keeps the read from racing with the program adding
            // rows; Select returns a snapshot array.
            lock (Field<object>("_uiLock"))
                return Field<DataTable>(table).Select();
        }

        private void WaitFor(Func<bool> condition, string what)
        {
            // On a 30-second timeout the message lists every journal detail to show what the
            // program did.
            if (!SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(30)))
                throw new TimeoutException(what + ". Журнал: " + string.Join(Environment.NewLine, (_form == null ? new DataRow[0] : Rows("_journal")).Select(x => x["Подробности"])));
        }

        private void RunPass(CryptoPortal.Processor processor)
        {
            var done = $"Завершение операции \"{processor.Name}\"";
            // Counts completion rows already present, so a row from an earlier pass is not taken
            // for this one: with one such row, the wait is for two.
            var before = Rows("_journal").Count(x => (string)x["Подробности"] == done);
            // The last row of a pass comes before the processor clears its busy flag, and a busy processor ignores Start.
            var busy = typeof(CryptoPortal.Processor).GetField("_isBusy", BindingFlags.Instance | BindingFlags.NonPublic);
            // Polls the private busy flag, since Start while busy would be ignored and the wait
            // below would time out.
            WaitFor(() => !(bool)busy.GetValue(processor), "previous pass ended");
            processor.Start();
            WaitFor(() => Rows("_journal").Count(x => (string)x["Подробности"] == done) > before, done);
        }

        /// <summary>An .edt as the program builds it (signed package), dropped on the server as sent by the participant.</summary>
        private void PlaceIncoming(string name, string text)
        {
            var path = Path.Combine(_root, name);
            File.WriteAllText(path, text);
            var info = new OutcomeDocumentInfo { FileInfo = new FileSystem().FileInfo.New(path), ClientInteraction = _org };
            // Builds the package with the signed-in alt code and the global certificate, so the
            // call needs a signed-in container.
            var packageEd = _services.GetRequiredService<IPackageEdFactory>().GetPackageEd(info, AppCoreServer.AltCode, Global.X509Certificate);
            // The package is built with a compression ratio of 5 and a 1 MB size limit, the sender
            // being the global certificate.
            var edt = _services.GetRequiredService<IEdtArchiveBuilder>().Build(info, File.ReadAllBytes(path), packageEd,
                new OutcomeDocumentProcessingOptions { SenderCertificate = Global.X509Certificate, CompressionRatio = 5, MaxDocumentFileSizeMb = 1 }, null);
            Assert.False(edt.HasErrors, edt.ErrorMessage);
            // The built .edt lands where the server keeps the participant user's incoming
            // documents.
            PlaceOnServer(name + ".edt", edt.LastSuccessfulFileProcessingResult);
        }

        private void PlaceOnServer(string edtName, byte[] edt)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_fixture.DataFolder, "incoming", EndToEndFixture.OrgCode, EndToEndFixture.OrgUserId)).FullName;
            File.WriteAllBytes(Path.Combine(folder, edtName), edt);
        }

        private JArray ServerFile(string name)
        {
            var path = Path.Combine(_fixture.DataFolder, name);
            // A missing file yields an empty array, so tests can add entries and write it back.
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        /// <summary>
        /// Paths are returned relative to the folder and sorted: "/r/sent/x/a.xml" becomes
        /// "x/a.xml", the +1 dropping the separator.
        /// </summary>
        private string[] Files(string folder) => Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(x => x.Substring(folder.Length + 1)).OrderBy(x => x).ToArray();

        /// <summary>
        /// A null fileName matches rows for any file.
        /// </summary>
        private int JournalCount(string detailStart, string fileName = null)
            => Rows("_journal").Count(x => ((string)x["Подробности"]).StartsWith(detailStart) && (fileName == null || (string)x["Файл"] == fileName));

        [Fact]
        public void OutgoingFileIsSentAndMovedToSentFolder()
        {
            // A valid file, an empty one and one with '?' in its name go through the same pass.
            File.WriteAllText(Path.Combine(_org.DirSend, "report.xml"), "<report>1</report>");
            File.WriteAllText(Path.Combine(_org.DirSend, "empty.xml"), "");
            File.WriteAllText(Path.Combine(_org.DirSend, "bad?name.xml"), "<report>2</report>");
            // Sent files are stored under a subfolder per day, as the assertions below expect.
            _org.SaveOutTimeDir = true;
            var processors = Start();

            RunPass(processors.OutcomeProcessor);
            var day = DateTime.Now.ToString("yyyy.MM.dd");
            WaitFor(() => JournalCount("Файл отправлен", "report.xml") == 1, "sent row");

            // The empty file is renamed with .err and the bad name with .errName; both stay in the
            // send folder.
            Assert.Equal(new[] { "bad?name.xml.errName", "empty.xml.err" }, Files(_org.DirSend));
            Assert.Equal(new[] { Path.Combine(day, "report.xml") }, Files(_org.DirSent));
            // Only the start of the signed copy's name is fixed: the day folder, then "report "
            // and the day.
            Assert.StartsWith(Path.Combine(day, "report " + day), Assert.Single(Files(_org.DirSentSign)));
            // One error row per rejected file.
            Assert.Equal(2, Rows("_journal").Count(x => (string)x["Тип"] == "Ошибка"));
        }

        [Fact]
        public void OutgoingJobEndedByServerAsErrorReturnsFileAsErr()
        {
            var uploads = Path.Combine(_fixture.DataFolder, "uploads");
            // Uploads already present from other tests are recorded so the new one can be found by
            // difference.
            var known = Directory.GetFiles(uploads);
            File.WriteAllText(Path.Combine(_org.DirSend, "report.xml"), "<report>1</report>");
            var processors = Start();

            RunPass(processors.OutcomeProcessor);
            // The server checks an upload before its second answer: spoil it before then.
            File.WriteAllText(Assert.Single(Directory.GetFiles(uploads).Except(known)), "not a zip");
            WaitFor(() => File.Exists(Path.Combine(_org.DirSend, "report.xml.err")), "file returned as .err");

            Assert.Equal(1, JournalCount("Ошибка отправки файла report.xml"));
            Assert.Empty(Files(_org.DirSent));
        }

        [Fact]
        public void IncomingDocumentIsSavedMarkedDeliveredAndBrokenOneDeclined()
        {
            // The sender (user id u2 on the server) is a user with own settings of the participant.
            var user = Sed2UserWithSpecWorkInfo.CreateInstance(new Sed2User { Code = EndToEndFixture.OrgUserCode, Name = "Петров Пётр Петрович" }, _org.OrganizationInfo);
            (user.DirReceive, user.DirReceiveSign, user.DirReceiveErr) = (Dir("userIn"), Dir("userInSign"), Dir("userInErr"));
            // Registers the sender as a user with own folders, so documents from that user go
            // there and not to the participant's folders.
            _org.AddSpecificUser(user);
            var processors = Start();
            // PlaceIncoming runs after Start, which signs in.
            PlaceIncoming("statement.txt", "Выписка");
            // Three bytes that are not a package; the program is expected to move the file to the
            // error folder and decline it on the server.
            PlaceOnServer("broken.edt", new byte[] { 1, 2, 3 });

            RunPass(processors.IncomeProcessor);
            RunPass(processors.IncomeProcessor);

            Assert.Equal(new[] { "statement.txt" }, Files(user.DirReceive));
            Assert.Equal(new[] { "statement.txt.sig" }, Files(user.DirReceiveSign));
            Assert.Equal(new[] { "broken.edt" }, Files(user.DirReceiveErr));
            Assert.Empty(Files(_org.DirReceive));
            Assert.Equal("Петров Пётр Петрович", Rows("_journal").Single(x => ((string)x["Подробности"]).StartsWith("Файл получен") && (string)x["Файл"] == "statement.txt")["Пользователь"]);
            var states = ServerFile("documents.json").ToDictionary(x => (string)x["fileName"], x => (string)x["state"]);
            // The server records the good document as delivered and the broken one as rejected.
            Assert.Equal(("Delivered", "Rejected"), (states["statement.txt.edt"], states["broken.edt"]));
            Assert.Contains(ServerFile("declines.json"), x => ((string)x["reason"]).Length > 0);
        }

        [Fact]
        public void PrintFormOfIncomingDocumentIsDownloaded()
        {
            // Turns on downloading print forms of received documents for the participant.
            _org.IsGetReceivePrint = true;
            var processors = Start();
            PlaceIncoming("act.pdf", "Акт");

            RunPass(processors.IncomeProcessor);
            WaitFor(() => Rows("_printForms").Any(x => (string)x["Статус"] == "Печатная форма успешно загружена"), "print form downloaded");

            var printForm = Path.Combine(_org.DirReceivePrint, Assert.Single(Files(_org.DirReceivePrint)));
            Assert.Contains("Файл: act.pdf.edt", File.ReadAllText(printForm));
            Assert.Equal("act.pdf", (string)Assert.Single(Rows("_printForms"))["Файл документа"]);
            // The queue cache is empty once the form is downloaded.
            Assert.Empty(PrintFormsQueueFile.Cache.PrintForms);
        }

        [Fact]
        public void PrintFormLeftInQueueFileIsDownloadedAfterStartUpSignIn()
        {
            // The container is built without a window so that sign-in and the incoming package can
            // be prepared first.
            _services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider();
            SignIn();
            PlaceIncoming("order.pdf", "Поручение");
            var id = Guid.NewGuid();
            var documents = ServerFile("documents.json");
            // Registers the document on the server as delivered and loaded, under the id the
            // print-form request uses.
            documents.Add(JObject.FromObject(new { id, fileName = "order.pdf.edt", senderClientCode = EndToEndFixture.OrgCode, senderUserId = EndToEndFixture.OrgUserId,
                state = "Delivered", isLoadedInExternalSystem = true, createdAt = DateTime.UtcNow, path = $"incoming/{EndToEndFixture.OrgCode}/{EndToEndFixture.OrgUserId}/order.pdf.edt" }));
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "documents.json"), documents.ToString());
            // A print-form job still in progress after the allowed polls fails instead of polling on.
            var polls = ConfigurationManager.AppSettings["MaxInProgressSequentialJobsResponsesCount"];
            // Zero allowed in-progress answers makes the request fail at once; the old value is
            // restored in finally.
            AppCoreSettings.Set("MaxInProgressSequentialJobsResponsesCount", "0");
            try { Assert.Throws<PrintFormJobExceptions>(() => System.Threading.Tasks.Task.Run(() => _services.GetRequiredService<IPhotonService>().CreatePrintForm(id)).GetAwaiter().GetResult()); }
            finally { AppCoreSettings.Set("MaxInProgressSequentialJobsResponsesCount", polls); }
            // Leaves a queue entry for the document and the print folder, as a failed download
            // would, for the program to pick up at startup.
            new PrintFormsInfo { PrintForms = { new PrintFormInfo { DocUniqueId = id.ToString(), FilePath = _org.DirReceivePrint } } }.SerializeToXmlFile(PrintFormsQueueFile.FilePath);
            _services.Dispose();
            // A new container after disposing the old one stands for a program restart.
            _services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider();

            // A restart: the window loads before the user signs in from the Options opened on Shown.
            Start(signIn: false);
            Thread.Sleep(1000); // the user typing the password
            SignIn();
            Raise(_form, "OnShown", EventArgs.Empty);

            // Both the file and an emptied queue are required, so the wait covers removal of the
            // queue entry too.
            WaitFor(() => Files(_org.DirReceivePrint).Length == 1 && PrintFormsQueueFile.Cache.PrintForms.Count == 0, "print form downloaded");
            Assert.Contains("Файл: order.pdf.edt", File.ReadAllText(Path.Combine(_org.DirReceivePrint, Files(_org.DirReceivePrint)[0])));
        }

        [Fact]
        public void DeclinesAreJournaledOnceAndPositionIsKept()
        {
            // Two rejected documents, each with one decline on the server.
            var documents = ServerFile("documents.json");
            var declines = ServerFile("declines.json");
            foreach (var name in new[] { "first.xml", "second.xml" })
            {
                var id = Guid.NewGuid();
                documents.Add(JObject.FromObject(new { id, fileName = name, senderUserId = "u1", state = "Rejected", createdAt = DateTime.UtcNow, path = "none.edt" }));
                declines.Add(JObject.FromObject(new { id = Guid.NewGuid(), documentId = id, reason = "Отказ " + name, createdAt = DateTime.UtcNow }));
            }
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "documents.json"), documents.ToString());
            // The second decline is held back and added later, so the searcher meets it on a later
            // poll.
            var second = declines.Last;
            second.Remove();
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "declines.json"), declines.ToString());
            _services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider();
            // A short interval is set before Start so polls follow each other quickly.
            DeclinesTimer().Interval = 300;
            Start();

            WaitFor(() => JournalCount("Принят отказной статус по документу: Отказ first.xml", "first.xml") == 1, "first decline");
            declines.Add(second);
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "declines.json"), declines.ToString());
            WaitFor(() => JournalCount("Принят отказной статус по документу: Отказ second.xml", "second.xml") == 1, "second decline");

            // The first decline still appears once after later polls, so it is not journaled
            // again.
            Assert.Equal(1, JournalCount("Принят отказной статус по документу: Отказ first.xml"));
            // No further polls; the one running restarts the timer once it has saved the position.
            DeclinesTimer().Interval = int.MaxValue;
            WaitFor(() => DeclinesTimer().Enabled, "poll ended");
            // The position saved in the program's config must be the id of the last decline
            // received.
            Assert.Equal((string)second["id"], ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["LastReceivedDeclineId"].Value);
        }
    }
}
