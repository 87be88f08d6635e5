/*
 * Builds the program's own service container and drives its main window and option forms without
 * showing them. Private controls are reached by reflection through Field, and protected Form
 * handlers are invoked through Raise. The constructor gives every test a fresh Config and data
 * directory, and tests then change Config before building a container. The tests cover the
 * incoming processor's countdown and stop sequence, mailing of journal error rows to a loopback
 * SMTP server, the XML log and journal switches, print-form rows surviving a second container, and
 * the options form's field checks and login mask.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CryptoPortal;
using CryptoPortal.Enums;
using CryptoPortal.Forms;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models.Sed2;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using Security.Tests.LogicJobs;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>
    /// The program's own container (Program.AddCryptoPortalServices) and its windows. The forms are built but never
    /// shown, so these tests run beside the dialog tests; Global is shared with the app core tests (same collection).
    /// </summary>
    [Collection("CryptoPortal.Global")]
    public sealed class AppUiTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so this holds the directory from
        /// before the constructor replaces it, and Dispose can put it back.
        /// </summary>
        private readonly string _oldDataDirectory = Global.DataDirectory;

        /// <summary>
        /// xUnit creates a new instance for each test, so this setup runs before every test.
        /// </summary>
        public AppUiTests()
        {
            // Every key of the program's app.config that the test config lacks.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CryptoPortal.exe.config") };
            foreach (KeyValueConfigurationElement setting in ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings)
            {
                // Only keys that are missing get copied, so any value the test config already
                // defines takes precedence over the program's own value.
                if (ConfigurationManager.AppSettings[setting.Key] == null)
                    AppCoreSettings.Set(setting.Key, setting.Value);
            }

            // Each test gets the directory returned by AppCoreTemp.Create, so the XML log and
            // database files of one test are not seen by the next.
            Global.DataDirectory = AppCoreTemp.Create();
            Global.Config = new Config();
        }

        /// <summary>
        /// Only the data directory is restored here; Config is replaced by the next test's
        /// constructor anyway.
        /// </summary>
        public void Dispose() => Global.DataDirectory = _oldDataDirectory;

        /// <summary>
        /// Reads a private instance field by name. If no field has that name, GetField returns null
        /// and the call throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// Looks up the protected handler by its exact argument type: EventArgs.Empty matches
        /// OnLoad(EventArgs), and a FormClosingEventArgs matches
        /// OnFormClosing(FormClosingEventArgs). The handler then runs as it would for a shown
        /// window.
        /// </summary>
        private static void Raise(Form form, string method, EventArgs args) =>
            typeof(Form).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(form, new object[] { args });

        private static void WaitFor(Func<bool> condition, string what)
        {
            // SpinUntil polls the condition for up to 15 seconds and returns false on timeout,
            // which is turned into an exception that names what was awaited.
            if (!SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(15)))
                throw new TimeoutException(what);
        }

        [Fact]
        public void ContainerResolvesMainWindowAndEveryFactoryForm()
        {
            // Disposing the provider also disposes the singletons it created, including the main
            // window.
            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            {
                var journal = services.GetRequiredService<frmMain>();
                var factory = services.GetRequiredService<IFormsFactory>();
                var forms = new Form[]
                {
                    factory.Create<FrmOptions>(),
                    factory.Create<FrmReceivers>(),
                    factory.Create<FormSed2Client>(new Sed2Organization(), true),
                    factory.Create<FormSelectRecord>(new DataTable("Организации")),
                    factory.Create<frmCryptoProCertificatesLK>(),
                };

                Assert.IsAssignableFrom<IProcessingJournal>(journal);
                // Resolving the main window a second time gives back the same instance, which
                // shows it is one instance per provider.
                Assert.Same(journal, services.GetRequiredService<frmMain>());
                Assert.Equal(new[] { "FrmOptions", "FrmReceivers", "FormSed2Client", "FormSelectRecord", "frmCryptoProCertificatesLK" },
                    forms.Select(x => x.GetType().Name));
                // The factory's forms are disposed by the test itself.
                foreach (var form in forms)
                    form.Dispose();
            }
        }

        [Fact]
        public void ProcessorCountsDownAndStopsWithWaitMessageUntilThePassEnds()
        {
            // Gate holds the fake service inside its document request until it is set, and Entered
            // signals when the request is reached. Together they keep one pass running while the
            // labels are inspected.
            var photon = new FakePhotonService { Gate = new ManualResetEventSlim() };
            Global.Config.EnableAuto = true;
            Global.Config.Interval = 3;
            Global.Config.Sed2Organizations.Add(new Sed2Organization { OrganizationInfo = new Sed2OrganizationInfo("ORG1", "Организация") });

            // In Microsoft.Extensions.DependencyInjection the last registration wins for a single
            // resolve, so this fake replaces the program's own photon service.
            using (var services = new ServiceCollection().AddCryptoPortalServices().AddSingleton<IPhotonService>(photon).BuildServiceProvider())
            {
                var form = services.GetRequiredService<frmMain>();
                var processor = services.GetRequiredService<CryptoPortalProcessors>();
                var wait = Field<Label>(form, "lblWait");
                var time = Field<Label>(form, "lblIncomeTime");
                // Runs the form's load handling as showing the window would.
                Raise(form, "OnLoad", EventArgs.Empty);
                try
                {
                    var income = processor.IncomeProcessor;
                    income.Start();
                    Assert.True(photon.Entered.Wait(TimeSpan.FromSeconds(15)), "the pass did not ask for documents");
                    WaitFor(() => Field<Label>(form, "lblIncomeState").Text == "Обработка входящих: выполняется", "state label");
                    WaitFor(() => time.Text == "Следующий запуск через 00:00:01", "countdown label");

                    // The pass is still blocked at the gate, so Stop can only move the processor
                    // to Stopping, and the wait message is expected immediately.
                    income.Stop();
                    Assert.Equal("Выполняется остановка потока...", wait.Text);
                    Assert.Equal(ProcessorState.Stopping, income.State);
                    // A start while the pass is still stopping runs no second pass beside it.
                    income.Start();

                    // Releasing the gate lets the blocked pass finish, and only after that should
                    // the processor reach Stopped and clear the wait label.
                    photon.Gate.Set();
                    WaitFor(() => income.State == ProcessorState.Stopped && wait.Text == string.Empty, "stop after the pass");
                    WaitFor(() => time.Text == string.Empty && Field<SimpleButton>(form, "sbIncomeStart").Enabled, "stopped view");
                    var journal = (DataTable)Field<DataGridView>(form, "gridJournal").DataSource;
                    Assert.Contains(journal.Rows.Cast<DataRow>(), x => (string)x["Подробности"] == "Начало операции \"Обработка входящих\"");
                    // A single batch request proves that the Start call made during Stopping began
                    // no second pass.
                    Assert.Equal(1, photon.BatchRequests);
                }
                finally
                {
                    // This is set again so that a failed assertion does not leave the worker
                    // blocked; setting an already set event has no further effect.
                    photon.Gate.Set();
                    Raise(form, "OnFormClosing", new FormClosingEventArgs(CloseReason.UserClosing, false));
                }
            }
        }

        [Fact]
        public void ErrorRowsOfTheJournalAreMailedWhenMailIsOn()
        {
            // Port 0 lets the operating system pick a free port, which is read back for SmtpPort
            // below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The server waits on a pool thread from the start, so it is ready to accept before
            // any mail is sent.
            var mail = Task.Run(() => ReceiveOneMail(listener));
            Global.Config.EnableMail = true;
            Global.Config.SmtpAddress = "127.0.0.1";
            Global.Config.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            Global.Config.MailFrom = "portal@example.org";
            Global.Config.MailTo = "first@example.org,second@example.org";
            Global.Config.LkUserAltCode = "abcd12345678";

            try
            {
                using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
                {
                    IProcessingJournal journal = services.GetRequiredService<frmMain>();
                    // This Info row must not appear in the mail body, as checked at the end; only
                    // the Error row should.
                    journal.AddJournalRow(LogTypes.Info, "Исходящий", fileName: "ok.xml", logRecDetail: "Файл отправлен");
                    journal.AddJournalRow(LogTypes.Error, "Исходящий", fileName: "report1.xml", logRecDetail: "Ошибка отправки");

                    Assert.True(mail.Wait(TimeSpan.FromSeconds(15)), "no mail");
                    // 33 is the length of "Content-Transfer-Encoding: base64", so this skips the
                    // header itself. What remains is the header's line end, a blank line and the
                    // base64 text, which the next line strips of whitespace before decoding.
                    var base64 = mail.Result.Substring(mail.Result.IndexOf("Content-Transfer-Encoding: base64", StringComparison.Ordinal) + 33);
                    var body = Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(base64.Where(x => !char.IsWhiteSpace(x)))));
                    // MailTo is comma-separated, so the second address must get its own RCPT
                    // command.
                    Assert.Contains("RCPT TO:<second@example.org>", mail.Result);
                    Assert.Contains("report1.xml; Ошибка отправки", body);
                    Assert.DoesNotContain("ok.xml", body);
                }
            }
            finally
            {
                // Stopping the listener in finally frees the port even when no mail arrived.
                listener.Stop();
            }
        }

        /// <summary>A one-message SMTP server: the commands and the DATA text, as the client sent them.</summary>
        private static string ReceiveOneMail(TcpListener listener)
        {
            // Accepts exactly one connection and reads UTF-8 lines from it.
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" })
            {
                var text = new StringBuilder();
                // SMTP clients wait for the 220 greeting before sending anything.
                writer.WriteLine("220 test");
                for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    text.AppendLine(line);
                    // After DATA, the 354 reply invites the message text, which is recorded line
                    // by line up to the lone "." terminator; the terminator itself is not
                    // recorded.
                    if (line.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 go");
                        for (line = reader.ReadLine(); line != "."; line = reader.ReadLine())
                            text.AppendLine(line);
                    }

                    // Every command except QUIT, including EHLO and the end of the message data,
                    // gets a plain 250 reply.
                    writer.WriteLine(line.StartsWith("QUIT") ? "221 bye" : "250 ok");
                    // Returns as soon as the message is acknowledged, so commands the client sends
                    // afterwards are not read.
                    if (line.StartsWith("QUIT") || line == ".")
                        return text.ToString();
                }

                // Reached only when the client closes the connection without sending DATA or QUIT.
                return text.ToString();
            }
        }

        /// <summary>
        /// (false, false) expects both the XML entry and the journal row; (true, true) expects
        /// neither. The document journal is expected to hold one row in both cases.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void DocumentStatusRowsGoToTheXmlLogAndJournalUnlessSwitchedOff(bool disableLogXml, bool disableStatusRows)
        {
            Global.Config.DisableLogXml = disableLogXml;
            Global.Config.DisableLogStatusDocumentInfo = disableStatusRows;
            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            {
                var form = services.GetRequiredService<frmMain>();
                IProcessingJournal journal = form;
                // addToDocJournal puts doc-1 into the document journal, and the next call changes
                // that row's status.
                journal.AddJournalRowDocInfo(LogTypes.Info, "Исходящий", null, "doc-1", "ООО Ромашка", "Иванов", "report1.xml", "Файл отправлен", addToDocJournal: true);
                journal.UpdateDocJournalRow(default(DocStatus), "doc-1", "Доставлен");

                var xmlLog = Path.Combine(Global.DataDirectory, "CryptoPortalLog.xml");
                Assert.Equal(!disableLogXml, File.Exists(xmlLog) && File.ReadAllText(xmlLog).Contains("<DocNum>doc-1</DocNum>"));
                Assert.Equal(disableStatusRows ? 0 : 1, ((DataTable)Field<DataGridView>(form, "gridJournal").DataSource).Rows.Count);
                var documents = ((DataTable)Field<DataGridView>(form, "gridDocJournal").DataSource).Rows.Cast<DataRow>().ToList();
                // A single row with the updated status shows that the update changed the existing
                // row instead of adding a new one.
                Assert.Equal(new[] { "Доставлен" }, documents.Select(x => (string)x["Статус"]));
            }
        }

        [Fact]
        public void PrintFormRowsComeBackFromTheDatabaseAfterARestart()
        {
            // The first container writes and updates a print-form row and is then disposed. The
            // second container reads the same data directory, because Global.DataDirectory stays
            // the same within one test.
            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            {
                IProcessingJournal journal = services.GetRequiredService<frmMain>();
                journal.AddPrintFormToGridAndDb("doc-1", clientName: "ООО Ромашка", docFileName: "report1.xml", logRecDetail: "Печатная форма в очереди", tryRemain: 3);
                journal.UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus.Downloaded, "doc-1", "Печатная форма успешно загружена");
            }

            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            {
                var form = services.GetRequiredService<frmMain>();
                Raise(form, "OnLoad", EventArgs.Empty);
                try
                {
                    var rows = ((DataTable)Field<DataGridView>(form, "gridPrintForms").DataSource).Rows.Cast<DataRow>()
                        .Select(x => $"{x["Документ"]} {x["Участник"]} {x["Файл документа"]} {x["Статус"]}");
                    // The status shown is the text from the update, not the queued text, so the
                    // update also reached the database.
                    Assert.Equal(new[] { "doc-1 ООО Ромашка report1.xml Печатная форма успешно загружена" }, rows);
                }
                finally
                {
                    Raise(form, "OnFormClosing", new FormClosingEventArgs(CloseReason.UserClosing, false));
                }
            }
        }

        /// <summary>
        /// Each row holds an action that fills the options form, the tab field expected to be
        /// selected afterwards, and the expected start of the error message. The last row leaves
        /// the form untouched and expects no error, with the first tab selected.
        /// </summary>
        public static IEnumerable<object[]> FieldChecks => new[]
        {
            new object[] { new Action<FrmOptions>(f => Field<CheckEdit>(f, "ceProxy").Checked = true), "xtraTabPage3", "При подключении к proxy" },
            new object[] { new Action<FrmOptions>(f =>
            {
                // Mail and SMTP authorization are turned on with a login but no password.
                Field<CheckEdit>(f, "ceEnableMail").Checked = true;
                Field<CheckEdit>(f, "SMTP_needAuth").Checked = true;
                Field<TextEdit>(f, "SMTP_Login").Text = "smtp";
            }), "xtraTabPage5", "При включенной SMTP авторизации не указаны логин или пароль" },
            new object[] { new Action<FrmOptions>(f =>
            {
                Field<CheckEdit>(f, "ceEnableMail").Checked = true;
                Field<TextEdit>(f, "teSMTPAdress").Text = "127.0.0.1";
                Field<TextEdit>(f, "teMailFrom").Text = "portal@example.org";
            }), "xtraTabPage5", "Необходимо заполнить поля \"Адрес SMTP сервера\"" },
            new object[] { new Action<FrmOptions>(f => { }), "xtraTabPage1", "" },
        };

        [Theory]
        [MemberData(nameof(FieldChecks))]
        public void OptionsFieldChecksNameTheFirstBadFieldAndShowItsTab(Action<FrmOptions> fill, string tab, string message)
        {
            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            using (var options = services.GetRequiredService<IFormsFactory>().Create<FrmOptions>())
            {
                fill(options);
                // CheckFields returns the error text, and an empty string when every field passes.
                var error = options.CheckFields();

                // Only the start of a non-empty message is fixed; an empty expectation must match
                // exactly.
                if (message.Length == 0)
                    Assert.Equal(string.Empty, error);
                else
                    Assert.StartsWith(message, error);
                // The check must also switch the tab control to the page that holds the first bad
                // field.
                Assert.Same(Field<object>(options, tab), options.xtraTabControl1.SelectedTabPage);
            }
        }

        /// <summary>
        /// With the saved switch off, the login field opens with a RegEx mask; with it on, no mask
        /// is applied.
        /// </summary>
        [Theory]
        [InlineData(false, "RegEx")]
        [InlineData(true, "None")]
        public void OptionsOpenWithTheLoginMaskTheSavedUnlockSwitchGives(bool unlockFields, string maskType)
        {
            // This is set before the form is created, because the mask is checked straight after
            // creation.
            Global.Config.UnlockFields = unlockFields;
            using (var services = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            using (var options = services.GetRequiredService<IFormsFactory>().Create<FrmOptions>())
            {
                Assert.Equal(maskType, Field<TextEdit>(options, "tePC_Login").Properties.Mask.MaskType.ToString());
            }
        }
    }
}
