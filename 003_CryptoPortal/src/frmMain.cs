/*
 * Shows three journals (general events, document statuses, the print-form queue) and starts and
 * stops the incoming and outgoing processors. The processors, the print-form pool, the job-status
 * service and the declines searcher get this form as their IProcessingJournal and call its journal
 * methods from their own threads. Each such call logs, may append to an XML file, send mail or
 * write SQLite, and then hands the grid changes to the UI thread through RunOnUi. Load prepares
 * the processors, watchers and stored print forms; Shown signs in and starts the background
 * services; FormClosing stops them in turn, then cancels the shared token and sets _closing.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CryptoPortal.EMail;
using CryptoPortal.Enums;
using CryptoPortal.Extensions;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.DeclinesSearcher;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Models;
using CryptoPortal.Photon;
using CryptoPortal.Tasks;
using DevExpress.XtraEditors;
using Pelsalio;

namespace CryptoPortal
{
    /// <summary>
    /// Главное окно: журналы, запуск и остановка обработки. Журнал вызывается из рабочих потоков,
    /// поэтому изменения окна передаются в поток UI только через BeginInvoke (без ожидания).
    /// </summary>
    public class frmMain : XtraForm, IProcessingJournal
    {
        /// <summary>
        /// Every time shown in the grids uses this format; SQLite stores the DateTime itself and
        /// formats it only when loading.
        /// </summary>
        private const string TimeFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// Created once and reused, since every XML log record has the same type.
        /// </summary>
        private static readonly XmlSerializer LogRecordSerializer = new XmlSerializer(typeof(FileLogRecord));

        private readonly CryptoPortalProcessors _processors;
        private readonly IFormsFactory _formsFactory;
        private readonly PrintFormTasksPool _printFormTasksPool;
        private readonly IDocumentJobStatusBackgroundService _documentJobStatusService;
        private readonly IDeclinesSearcher _declinesSearcher;
        private readonly ILogger _logger;
        private readonly IAuthorizationService _authorizationService;

        /// <summary>
        /// Given to the print-form pool at start and cancelled only at the end of
        /// FrmMainFormClosing, after the other services were stopped.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Index 0 in every watcher thread's wait set; setting it ends those loops.
        /// </summary>
        private readonly ManualResetEvent _closing = new ManualResetEvent(false);
        /// <summary>
        /// Only actions run directly (before the handle exists, or already on the UI thread) take
        /// this lock; posted actions do not.
        /// </summary>
        private readonly object _uiLock = new object();
        /// <summary>
        /// Keeps PrintForms.sqlite to one user at a time, for row writes and for the initial load
        /// alike.
        /// </summary>
        private readonly object _dbLock = new object();
        private readonly object _xmlLogLock = new object();
        private static string DbPath => Path.Combine(Global.DataDirectory, "PrintForms.sqlite");
        private static string XmlLogPath => Path.Combine(Global.DataDirectory, "CryptoPortalLog.xml");

        /// <summary>
        /// Column order must match the value arrays in AddRow, AddPrintFormToGridAndDb and
        /// LoadPrintFormsFromDb, and the names "Документ" and "Статус" are looked up by name later.
        /// </summary>
        private readonly DataTable _journal = CreateTable("Журнал", "Время", "Тип", "Направление", "Документ", "Участник", "Пользователь", "Файл", "Подробности");
        private readonly DataTable _docJournal = CreateTable("Документы", "Время", "Тип", "Направление", "Документ", "Участник", "Пользователь", "Файл", "Статус");
        private readonly DataTable _printForms = CreateTable("Печатные формы", "Время", "Документ", "Печатная форма", "Участник", "Пользователь", "Файл документа", "Файл печатной формы", "Статус", "Осталось попыток");

        public frmMain(CryptoPortalProcessors processors, IFormsFactory formsFactory, PrintFormTasksPool printFormTasksPool,
            IDocumentJobStatusBackgroundService documentJobStatusService, IDeclinesSearcher declinesSearcher, ILogger logger,
            IAuthorizationService authorizationService)
        {
            _processors = processors ?? throw new ArgumentNullException(nameof(processors));
            _formsFactory = formsFactory ?? throw new ArgumentNullException(nameof(formsFactory));
            _printFormTasksPool = printFormTasksPool ?? throw new ArgumentNullException(nameof(printFormTasksPool));
            _documentJobStatusService = documentJobStatusService ?? throw new ArgumentNullException(nameof(documentJobStatusService));
            _declinesSearcher = declinesSearcher ?? throw new ArgumentNullException(nameof(declinesSearcher));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _authorizationService = authorizationService ?? throw new ArgumentNullException(nameof(authorizationService));

            // Grids exist only after InitializeComponent, so the tables are bound afterwards.
            InitializeComponent();
            gridJournal.DataSource = _journal;
            gridDocJournal.DataSource = _docJournal;
            gridPrintForms.DataSource = _printForms;
        }

        #region Start and stop

        private void FrmMainLoad(object sender, EventArgs e)
        {
            Text = "CryptoPortal (" + Global.LkUserAltCode + ")";

            // The processors get this form as the journal they report to; the watchers below then
            // read their state and triggers.
            _processors.Initialize(this);
            WatchProcessor(_processors.IncomeProcessor, lblIncomeState, lblIncomeTime, sbIncomeStart, sbIncomeStop);
            WatchProcessor(_processors.OutcomeProcessor, lblOutcomeState, lblOutcomeTime, sbOutcomeStart, sbOutcomeStop);

            // Rows kept from earlier sessions appear before the pool starts; only their status
            // text is restored, not the numeric status.
            LoadPrintFormsFromDb();
            // The pool gets the configured TaskPrintFormMax, this journal and the shared token,
            // which is cancelled only on close.
            _printFormTasksPool.Start(Global.Config.TaskPrintFormMax, this, _cts.Token);
        }

        /// <summary>
        /// Токены доступа хранятся только в памяти: без действующего токена окно "Параметры" открывается для входа.
        /// </summary>
        private async void FrmMainShown(object sender, EventArgs e)
        {
            try
            {
                // Any exception here counts as not signed in.
                await _authorizationService.GetAccessTokenAsync();
            }
            catch (Exception)
            {
                // The options dialog is modal, so the code below runs after it closes, whether or
                // not sign-in succeeded.
                TsmiOptionsClick(sender, e);
            }

            // Обращения к серверу - после входа, иначе без токена все попытки сразу заканчиваются ошибкой.
            _printFormTasksPool.LoadPrintForms();
            // The await above resumes on the UI thread, so the label is set directly here.
            ShowPrintFormsCount();

            _documentJobStatusService.StartJobsProcessing(this);
            _declinesSearcher.StartSearcher(this);

            // Automatic start needs both flags; otherwise the processors wait for their Start
            // buttons.
            if (Global.Config.EnableAuto && Global.Config.StartAuto)
            {
                _processors.IncomeProcessor.Start();
                _processors.OutcomeProcessor.Start();
            }
        }

        private void FrmMainFormClosing(object sender, FormClosingEventArgs e)
        {
            var income = _processors.IncomeProcessor;
            var outcome = _processors.OutcomeProcessor;
            if (income != null)
            {
                income.Stop();
                outcome.Stop();
                // Waits at most 60 seconds for both processors to leave Stopping; after that
                // closing goes on regardless, and the UI thread is busy for the whole wait.
                SpinWait.SpinUntil(() => income.State != ProcessorState.Stopping && outcome.State != ProcessorState.Stopping, TimeSpan.FromSeconds(60));
            }

            try
            {
                // Cancellation while the pool stops is expected on close and ignored.
                _printFormTasksPool.Stop(this);
            }
            catch (OperationCanceledException)
            {
            }

            _documentJobStatusService.StopJobsProcessing();
            // Same bounded 60-second wait, for the job-status service to finish what it is doing.
            SpinWait.SpinUntil(() => !_documentJobStatusService.IsBusy(), TimeSpan.FromSeconds(60));

            // Only after all the stops above is the token cancelled and _closing set, which ends
            // each watcher loop.
            _cts.Cancel();
            _closing.Set();
        }

        /// <summary>
        /// Один поток на процессор ждет оба его события (смену состояния и тик отсчета) и обновляет
        /// кнопки и надписи.
        /// </summary>
        private void WatchProcessor(Processor processor, Label stateLabel, Label timeLabel, SimpleButton start, SimpleButton stop)
        {
            // Buttons call the processor directly; their Enabled state is set only by
            // ShowProcessorState.
            start.Click += (s, a) => processor.Start();
            stop.Click += (s, a) => processor.Stop();
            // Drawn once at once, because the thread below redraws only after a trigger fires.
            ShowProcessorState(processor, stateLabel, timeLabel, start, stop);

            // WaitAny returns the index of the signalled handle: 0 (_closing) ends the loop, 1 or
            // 2 redraws the group.
            var handles = new WaitHandle[] { _closing, processor.ControlTrigger, processor.ControlTimeTrigger };
            // A background thread, so it does not keep the process alive.
            new Thread(() =>
            {
                while (WaitHandle.WaitAny(handles) != 0)
                    RunOnUi(() => ShowProcessorState(processor, stateLabel, timeLabel, start, stop));
            }) { IsBackground = true, Name = processor.Name }.Start();
        }

        private static void ShowProcessorState(Processor processor, Label stateLabel, Label timeLabel, SimpleButton start, SimpleButton stop)
        {
            var state = processor.State;
            stateLabel.Text = processor.Name + ": " + GetStateText(state);
            // CurrentTime is in seconds, e.g. 90 shows as "00:01:30"; the countdown appears only
            // in automatic mode while Started or Waiting.
            timeLabel.Text = Global.Config.EnableAuto && (state == ProcessorState.Started || state == ProcessorState.Waiting)
                ? "Следующий запуск через " + TimeSpan.FromSeconds(processor.CurrentTime)
                : string.Empty;
            // Waiting enables both buttons; Stopping enables neither.
            start.Enabled = state == ProcessorState.Stopped || state == ProcessorState.Waiting;
            stop.Enabled = state == ProcessorState.Started || state == ProcessorState.Waiting;
        }

        private static string GetStateText(ProcessorState state)
        {
            switch (state)
            {
                case ProcessorState.Started: return "выполняется";
                case ProcessorState.Waiting: return "ожидание";
                case ProcessorState.Stopping: return "останавливается";
                // Stopped and any other value land here.
                default: return "остановлена";
            }
        }

        /// <summary>
        /// Вызывается под блокировкой процессоров, в том числе из рабочих потоков: не блокирует.
        /// </summary>
        public void Wait(string message)
        {
            RunOnUi(() =>
            {
                lblWait.Text = message;
                UseWaitCursor = true;
            });
        }

        public void EndWait()
        {
            RunOnUi(() =>
            {
                lblWait.Text = string.Empty;
                UseWaitCursor = false;
            });
        }

        private void RunOnUi(Action action)
        {
            // Off the UI thread with a live handle the action is posted and the call returns at
            // once; otherwise it runs synchronously below.
            if (IsHandleCreated && InvokeRequired)
            {
                try
                {
                    // BeginInvoke throws InvalidOperationException once the handle is gone during
                    // close; that update is then dropped.
                    BeginInvoke(action);
                }
                catch (InvalidOperationException)
                {
                    // окно уже закрыто
                }

                return;
            }

            lock (_uiLock)
            {
                action();
            }
        }

        private void TsmiOptionsClick(object sender, EventArgs e)
        {
            // The factory makes the form; it is disposed when the modal dialog closes.
            using (var frmOptions = _formsFactory.Create<FrmOptions>())
            {
                frmOptions.ShowDialog(this);
            }

            // The user code may have changed in the options, so the title is rebuilt.
            Text = "CryptoPortal (" + Global.LkUserAltCode + ")";
        }

        private void TsmiReceiversClick(object sender, EventArgs e)
        {
            using (var frmReceivers = _formsFactory.Create<FrmReceivers>())
            {
                frmReceivers.ShowDialog(this);
            }
        }

        #endregion

        #region IProcessingJournal

        public void AddJournalRow(LogTypes logTypeId = LogTypes.Info, string direction = DirectionTypes.INCOME, string docId = null, string docNum = null,
            string nodeName = null, string userName = null, string fileName = null, string logRecDetail = null, string attId = null,
            bool addToDocJournal = false, IExtendedTimedLogger extLogger = null)
        {
            // The document number is preferred for the "Документ" column; docId is used only when
            // docNum is null.
            AddRow(false, logTypeId, direction, docNum ?? docId, nodeName, userName, fileName, logRecDetail, attId, addToDocJournal, extLogger);
        }

        public void AddJournalRowDocInfo(LogTypes logTypeId = LogTypes.Info, string direction = DirectionTypes.INCOME, string docId = null, string docNum = null,
            string nodeName = null, string userName = null, string fileName = null, string logRecDetail = null, string attId = null,
            bool addToDocJournal = false, IExtendedTimedLogger extLogger = null)
        {
            // Marks the record as document-status info: it goes to the XML log and may be hidden
            // from the general journal.
            AddRow(true, logTypeId, direction, docNum ?? docId, nodeName, userName, fileName, logRecDetail, attId, addToDocJournal, extLogger);
        }

        private void AddRow(bool isDocInfo, LogTypes logType, string direction, string docNum, string nodeName, string userName,
            string fileName, string logRecDetail, string attId, bool addToDocJournal, IExtendedTimedLogger extLogger)
        {
            // MsgError counts as an error too, so it is logged as an error and mailed.
            var isError = logType == LogTypes.Error || logType == LogTypes.MsgError;
            var typeText = GetLogTypeText(logType);
            // Null parts become empty, so each field keeps its place between the "; " separators.
            var text = $"{direction}; {typeText}; {docNum}; {nodeName}; {userName}; {fileName}; {logRecDetail}";

            if (isError)
                _logger.WriteError(text);
            else if (logType == LogTypes.Attention)
                _logger.WriteWarn(text);
            else
                _logger.WriteInfo(text);
            // Only the type text and the details go to the extended logger.
            extLogger?.Log(typeText + ": " + logRecDetail);

            if (isDocInfo && !Global.Config.DisableLogXml)
            {
                WriteXmlLog(new FileLogRecord
                {
                    LogTypeId = (int)logType, Direction = direction, DocNum = docNum, NodeName = nodeName,
                    UserName = userName, FileName = fileName, LogRecDetail = logRecDetail, AttId = attId
                });
            }

            if (isError)
                SendMail(text);

            // Time is taken on the calling thread, so the grid shows when the event happened, not
            // when the UI got to it.
            var time = DateTime.Now.ToString(TimeFormat);
            // Hidden only for non-error document info with DisableLogStatusDocumentInfo set; e.g.
            // an Info from AddJournalRowDocInfo is hidden, an Error from it still shows.
            var showInJournal = !(isDocInfo && !isError && Global.Config.DisableLogStatusDocumentInfo);
            RunOnUi(() =>
            {
                if (showInJournal)
                    _journal.Rows.Add(time, typeText, direction, docNum, nodeName, userName, fileName, logRecDetail);

                if (addToDocJournal)
                {
                    // With an empty number each call adds a new row; otherwise a matching row is
                    // overwritten whole, so each document keeps one row with its latest event.
                    var row = string.IsNullOrEmpty(docNum) ? null : FindRow(_docJournal, docNum);
                    if (row == null)
                        _docJournal.Rows.Add(time, typeText, direction, docNum, nodeName, userName, fileName, logRecDetail);
                    else
                        row.ItemArray = new object[] { time, typeText, direction, docNum, nodeName, userName, fileName, logRecDetail };
                }
            });
        }

        public void UpdateDocJournalRow(DocStatus docStatus, string regNumber, string infoStatus)
        {
            RunOnUi(() =>
            {
                // Only the "Статус" cell of an existing row changes; with no match nothing
                // happens.
                var row = FindRow(_docJournal, regNumber);
                if (row != null)
                    row["Статус"] = infoStatus;
            });
        }

        public void AddPrintFormToGridAndDb(string docId = null, string printFormId = null, string clientName = null, string userName = null,
            string docFileName = null, string printFormFileName = null, string logRecDetail = null, int status = 0, int tryRemain = 0)
        {
            // The same DateTime goes to the database and, formatted, to the grid.
            var time = DateTime.Now;
            // DocId is the primary key, so a repeated docId replaces the stored row; values map by
            // position to @p0..@p9.
            ExecuteDb("INSERT OR REPLACE INTO PrintForms (DocId, Time, PrintFormId, ClientName, UserName, DocFileName, PrintFormFileName, StatusText, Status, TryRemain) " +
                      "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                docId, time, printFormId, clientName, userName, docFileName, printFormFileName, logRecDetail, status, tryRemain);

            RunOnUi(() =>
            {
                // The grid keeps only the status text; the numeric status is stored only in the
                // database.
                var values = new object[] { time.ToString(TimeFormat), docId, printFormId, clientName, userName, docFileName, printFormFileName, logRecDetail, tryRemain.ToString() };
                var row = FindRow(_printForms, docId);
                if (row == null)
                    _printForms.Rows.Add(values);
                else
                    row.ItemArray = values;
                ShowPrintFormsCount();
            });
        }

        public void UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus printFormDownloadStatus, string regNumber, string statusText)
        {
            // Matches on DocId; when no row has that id, neither the database nor the grid
            // changes.
            ExecuteDb("UPDATE PrintForms SET Status = @p0, StatusText = @p1 WHERE DocId = @p2", (int)printFormDownloadStatus, statusText, regNumber);

            RunOnUi(() =>
            {
                var row = FindRow(_printForms, regNumber);
                if (row != null)
                    row["Статус"] = statusText;
                ShowPrintFormsCount();
            });
        }

        #endregion

        #region Journal helpers

        private static DataTable CreateTable(string name, params string[] columns)
        {
            // Columns are added without a type, so each holds strings.
            var table = new DataTable(name);
            foreach (var column in columns)
                table.Columns.Add(column);
            return table;
        }

        /// <summary>
        /// Строка таблицы по номеру документа (колонка "Документ").
        /// </summary>
        private static DataRow FindRow(DataTable table, string docNum)
        {
            foreach (DataRow row in table.Rows)
            {
                // Case-insensitive; the "as string" cast turns DBNull into null.
                if (string.Equals(row["Документ"] as string, docNum, StringComparison.OrdinalIgnoreCase))
                    return row;
            }

            return null;
        }

        private static string GetLogTypeText(LogTypes logType)
        {
            switch (logType)
            {
                case LogTypes.Error:
                case LogTypes.MsgError:
                    return "Ошибка";
                case LogTypes.Attention:
                    return "Внимание";
                case LogTypes.Message:
                    return "Сообщение";
                default:
                    return "Информация";
            }
        }

        private void ShowPrintFormsCount()
        {
            // The count comes from the pool, not from the grid rows.
            lblPrintForms.Text = "Печатных форм в очереди: " + _printFormTasksPool.GetPrintFormsCount();
        }

        /// <summary>
        /// Статусы документов пишутся в CryptoPortalLog.xml; файл больше MaxLogFileSize МБ
        /// переименовывается с отметкой времени, и начинается новый.
        /// </summary>
        private void WriteXmlLog(FileLogRecord record)
        {
            lock (_xmlLogLock)
            {
                try
                {
                    var file = new FileInfo(XmlLogPath);
                    // MaxLogFileSize is in megabytes and 1024L keeps the product long, e.g. 10
                    // gives 10485760 bytes; the size is checked before each write.
                    if (file.Exists && file.Length > Global.Config.MaxLogFileSize * 1024L * 1024L)
                        file.MoveTo(Path.ChangeExtension(XmlLogPath, DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml"));

                    // Appends; each record is a separate fragment with no declaration, so the file
                    // has no single root element.
                    using (var writer = XmlWriter.Create(new StreamWriter(XmlLogPath, true, Encoding.UTF8),
                               new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, CloseOutput = true }))
                    {
                        // The empty namespace set keeps the serializer from adding xsi and xsd
                        // attributes to each record.
                        LogRecordSerializer.Serialize(writer, record, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
                        writer.WriteWhitespace(Environment.NewLine);
                    }
                }
                catch (Exception ex)
                {
                    // A failed write reaches only the logger; the journal caller goes on.
                    _logger.WriteException("Ошибка записи в " + XmlLogPath, ex);
                }
            }
        }

        private void SendMail(string text)
        {
            // Config is read once on the calling thread and captured by the task.
            var config = Global.Config;
            if (!config.EnableMail)
                return;

            // Sent on the thread pool so journal callers don't wait for SMTP; failures reach only
            // the logger.
            Task.Run(() =>
            {
                try
                {
                    new EmailSender(config.SmtpAddress, config.SmtpPort, config.SmtpNeedAuth, Global.SmtpLogin, Global.SmtpPassword)
                        .Send(config.MailFrom, config.MailTo, "CryptoPortal (" + Global.LkUserAltCode + "). Ошибка", text, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    _logger.WriteException("Ошибка отправки почтового уведомления", ex);
                }
            });
        }

        private void ExecuteDb(string sql, params object[] values)
        {
            lock (_dbLock)
            {
                try
                {
                    // A new connection per call; OpenDb also creates the table when it is missing.
                    using (var connection = OpenDb())
                    using (var command = connection.CreateCommand())
                    {
                        for (var i = 0; i < values.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, values[i]);
                        command.ExecuteNonQuery(sql);
                    }
                }
                catch (Exception ex)
                {
                    // A database error is logged only; the caller's grid update still runs.
                    _logger.WriteException("Ошибка записи журнала печатных форм в " + DbPath, ex);
                }
            }
        }

        private SQLiteConnection OpenDb()
        {
            // The caller owns the opened connection and disposes it.
            var connection = new SQLiteConnection("Data Source=" + DbPath);
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                // Run on every open, so the first read or write works even when the database file
                // has just been created.
                command.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS PrintForms (DocId TEXT PRIMARY KEY, Time DATETIME, PrintFormId TEXT, ClientName TEXT, " +
                                        "UserName TEXT, DocFileName TEXT, PrintFormFileName TEXT, StatusText TEXT, Status INTEGER, TryRemain INTEGER)");
            }

            return connection;
        }

        private void LoadPrintFormsFromDb()
        {
            // Called on the UI thread from FrmMainLoad, so rows are added directly without
            // RunOnUi.
            lock (_dbLock)
            {
                try
                {
                    using (var connection = OpenDb())
                    using (var command = new SQLiteCommand("SELECT Time, DocId, PrintFormId, ClientName, UserName, DocFileName, PrintFormFileName, StatusText, TryRemain " +
                                                           "FROM PrintForms ORDER BY Time", connection))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Order follows _printForms: time, document, print form, participant,
                            // user, document file, print form file, status text, tries left as
                            // text.
                            _printForms.Rows.Add(reader.GetDateTime(0).ToString(TimeFormat), reader[1] as string, reader[2] as string, reader[3] as string, reader[4] as string,
                                reader[5] as string, reader[6] as string, reader[7] as string, Convert.ToString(reader[8]));
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.WriteException("Ошибка чтения журнала печатных форм из " + DbPath, ex);
                }
            }
        }

        #endregion

        #region Designer

        private MenuStrip menuStrip;
        private ToolStripMenuItem tsmiOptions;
        private ToolStripMenuItem tsmiReceivers;
        private Panel panelTop;
        private GroupBox gbIncome;
        private GroupBox gbOutcome;
        private Label lblIncomeState;
        private Label lblIncomeTime;
        private Label lblOutcomeState;
        private Label lblOutcomeTime;
        private SimpleButton sbIncomeStart;
        private SimpleButton sbIncomeStop;
        private SimpleButton sbOutcomeStart;
        private SimpleButton sbOutcomeStop;
        private Label lblWait;
        private Label lblPrintForms;
        private TabControl tabControl;
        private DataGridView gridJournal;
        private DataGridView gridDocJournal;
        private DataGridView gridPrintForms;

        private void InitializeComponent()
        {
            menuStrip = new MenuStrip();
            tsmiOptions = new ToolStripMenuItem("Параметры", null, TsmiOptionsClick) { Name = "tsmiOptions" };
            tsmiReceivers = new ToolStripMenuItem("Участники ЭДО", null, TsmiReceiversClick) { Name = "tsmiReceivers" };
            menuStrip.Items.AddRange(new ToolStripItem[] { tsmiOptions, tsmiReceivers });

            gbIncome = CreateProcessorGroup("Income", "Входящие", "Старт входящих", out lblIncomeState, out lblIncomeTime, out sbIncomeStart, out sbIncomeStop);
            gbIncome.Location = new System.Drawing.Point(8, 4);
            gbOutcome = CreateProcessorGroup("Outcome", "Исходящие", "Старт исходящих", out lblOutcomeState, out lblOutcomeTime, out sbOutcomeStart, out sbOutcomeStop);
            gbOutcome.Location = new System.Drawing.Point(396, 4);
            lblWait = new Label { Name = "lblWait", AutoSize = true, Location = new System.Drawing.Point(790, 20), ForeColor = System.Drawing.Color.DarkRed };
            lblPrintForms = new Label { Name = "lblPrintForms", AutoSize = true, Location = new System.Drawing.Point(790, 60) };

            panelTop = new Panel { Dock = DockStyle.Top, Height = 100, Name = "panelTop" };
            panelTop.Controls.AddRange(new Control[] { gbIncome, gbOutcome, lblWait, lblPrintForms });

            tabControl = new TabControl { Dock = DockStyle.Fill, Name = "tabControl" };
            gridJournal = AddGridPage("Журнал", "gridJournal");
            gridDocJournal = AddGridPage("Документы", "gridDocJournal");
            gridPrintForms = AddGridPage("Печатные формы", "gridPrintForms");

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1100, 650);
            Controls.Add(tabControl);
            Controls.Add(panelTop);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            Name = "frmMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CryptoPortal";
            Load += FrmMainLoad;
            Shown += FrmMainShown;
            FormClosing += FrmMainFormClosing;
        }

        /// <summary>
        /// Out parameters hand the new controls back to the fields that WatchProcessor later uses.
        /// </summary>
        private static GroupBox CreateProcessorGroup(string name, string caption, string startText, out Label state, out Label time,
            out SimpleButton start, out SimpleButton stop)
        {
            state = new Label { Name = "lbl" + name + "State", AutoSize = true, Location = new System.Drawing.Point(10, 20) };
            time = new Label { Name = "lbl" + name + "Time", AutoSize = true, Location = new System.Drawing.Point(10, 40) };
            start = new SimpleButton { Name = "sb" + name + "Start", Text = startText, Location = new System.Drawing.Point(10, 62), Size = new System.Drawing.Size(150, 23) };
            stop = new SimpleButton { Name = "sb" + name + "Stop", Text = "Стоп", Location = new System.Drawing.Point(170, 62), Size = new System.Drawing.Size(100, 23) };
            var group = new GroupBox { Name = "gb" + name, Text = caption, Size = new System.Drawing.Size(380, 92) };
            group.Controls.AddRange(new Control[] { state, time, start, stop });
            return group;
        }

        /// <summary>
        /// Each grid is read-only with whole-row selection and gets its own tab, in call order.
        /// </summary>
        private DataGridView AddGridPage(string caption, string name)
        {
            var grid = new DataGridView
            {
                Name = name, Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            var page = new TabPage(caption);
            page.Controls.Add(grid);
            tabControl.TabPages.Add(page);
            return grid;
        }

        #endregion
    }
}
