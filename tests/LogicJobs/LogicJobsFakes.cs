/*
 * Shared helpers for the processing tests: a throwaway signing certificate, temp folders, and
 * in-memory doubles of the journal, task pools, remote service, error notifier and extended-log
 * settings. The doubles record calls in public lists and counters that tests read after the code
 * under test returns. Tests prime FakePhotonService with batches, .edt bytes, users and a job
 * answer before a run. Members the tests do not drive throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using Photon.Api.Shared.v2._0.Dtos.Declines;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.Users;

namespace Security.Tests.LogicJobs
{
    /// <summary>A self-signed RSA certificate with its private key, made once with openssl and loaded from PFX.</summary>
    internal static class TestCertificate
    {
        /// <summary>
        /// Lazy builds the certificate once, on the first read of Value, and reuses it afterwards.
        /// With a value factory, an exception from openssl is cached and rethrown on every later
        /// access.
        /// </summary>
        private static readonly Lazy<X509Certificate2> Lazy = new Lazy<X509Certificate2>(() =>
        {
            var dir = TempDir.Create();
            // A 2048-bit RSA key with no passphrase and a certificate valid for two days, written
            // as PEM files into dir.
            Run("req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=LogicJobs -keyout k.pem -out c.pem", dir);
            // Packs the key and certificate into a PFX protected by the password pw, which the
            // next line passes back when loading.
            Run("pkcs12 -export -legacy -in c.pem -inkey k.pem -out c.pfx -passout pass:pw", dir);
            // Exportable allows the private key to be exported from the loaded certificate.
            return new X509Certificate2(Path.Combine(dir, "c.pfx"), "pw", X509KeyStorageFlags.Exportable);
        });

        public static X509Certificate2 Value => Lazy.Value;

        private static void Run(string args, string dir)
        {
            using var process = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true });
            // Standard error is drained before waiting, so a full pipe cannot block openssl while
            // WaitForExit is waiting for it.
            process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0) throw new InvalidOperationException("openssl " + args);
        }
    }

    internal static class TempDir
    {
        public static string Create()
        {
            // A GUID in N format gives every call its own folder under the system temp path.
            var dir = Path.Combine(Path.GetTempPath(), "logicjobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so repeated calls with the
        /// same name return the same full path.
        /// </summary>
        public static string Sub(string root, string name) => Directory.CreateDirectory(Path.Combine(root, name)).FullName;
    }

    internal sealed class JournalRow
    {
        public LogTypes Type;
        public string DocNum, FileName, Detail;
    }

    internal sealed class FakeJournal : IProcessingJournal
    {
        public readonly List<JournalRow> Rows = new List<JournalRow>();
        public readonly List<string[]> PrintForms = new List<string[]>();

        public void AddJournalRow(LogTypes logTypeId = LogTypes.Info, string direction = "Входящий", string docId = null, string docNum = null, string nodeName = null,
            string userName = null, string fileName = null, string logRecDetail = null, string attId = null, bool addToDocJournal = false, IExtendedTimedLogger extLogger = null)
        {
            // The lock keeps concurrent callers from corrupting the list. Only the type, number,
            // file name and detail of each row are kept.
            lock (Rows) Rows.Add(new JournalRow { Type = logTypeId, DocNum = docNum, FileName = fileName, Detail = logRecDetail });
        }

        /// <summary>
        /// Forwards to AddJournalRow, so rows from both methods appear together in Rows.
        /// </summary>
        public void AddJournalRowDocInfo(LogTypes logTypeId = LogTypes.Info, string direction = "Входящий", string docId = null, string docNum = null, string nodeName = null,
            string userName = null, string fileName = null, string logRecDetail = null, string attId = null, bool addToDocJournal = false, IExtendedTimedLogger extLogger = null)
            => AddJournalRow(logTypeId, direction, docId, docNum, nodeName, userName, fileName, logRecDetail);

        public void UpdateDocJournalRow(DocStatus docStatus, string regNumber, string infoStatus) { }

        /// <summary>
        /// Keeps only the document id and file name of each print form.
        /// </summary>
        public void AddPrintFormToGridAndDb(string docId = null, string printFormId = null, string clientName = null, string userName = null, string docFileName = null,
            string printFormFileName = null, string logRecDetail = null, int status = 0, int tryRemain = 0)
            => PrintForms.Add(new[] { docId, docFileName });

        public void UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus printFormDownloadStatus, string regNumber, string statusText) { }
    }

    /// <summary>Records the pool calls a searcher makes; the token is kept to tell whether work was queued after a cancel.</summary>
    internal class FakePool<T> : ITasksPool<T>, ITaskPoolManager
    {
        public readonly List<T> Queued = new List<T>();
        public int Starts, Finishes;
        public Action OnQueue;

        /// <summary>
        /// Start and Finish only count their calls. Queued keeps items in queue order, and OnQueue
        /// runs right after each add, which lets a test cancel in the middle of a search.
        /// </summary>
        public void Start(int poolSize, IProcessingJournal processingJournal, CancellationToken cancellationToken) => Starts++;
        public void Finish() => Finishes++;

        public void QueueTask(T task)
        {
            Queued.Add(task);
            OnQueue?.Invoke();
        }
    }

    internal sealed class FakePrintFormPool : FakePool<PrintFormInfo>, IPrintFormTasksPool
    {
        public void LoadPrintForms() { }
    }

    /// <summary>
    /// The server side of the jobs: unread batches (held until Gate is set, when one is given), .edt contents by
    /// document id, the states sent back, the document job answered to every sent package, and declines after a time.
    /// </summary>
    internal sealed class FakePhotonService : IPhotonService
    {
        public readonly Queue<DocumentRecordsBatch> Batches = new Queue<DocumentRecordsBatch>();
        public readonly Dictionary<Guid, byte[]> Edts = new Dictionary<Guid, byte[]>();
        public readonly List<Guid> Delivered = new List<Guid>();
        public readonly Dictionary<Guid, string> Declined = new Dictionary<Guid, string>();
        public readonly List<EdtArchive> Sent = new List<EdtArchive>();
        public readonly Dictionary<string, UserDto> Users = new Dictionary<string, UserDto>();
        public readonly List<string> UserRequests = new List<string>();
        public readonly ManualResetEventSlim Entered = new ManualResetEventSlim();
        public ManualResetEventSlim Gate;
        public DocumentJobDto Job;
        public Exception SendError;
        public int BatchRequests;

        public Task<DocumentRecordsBatch> GetUnreadDocumentsBatch(IEnumerable<Sed2Organization> sed2Organizations)
        {
            Interlocked.Increment(ref BatchRequests);
            Entered.Set();
            // Without a Gate, the batch is ready at once. With one, the answer waits on a pool
            // thread until the test sets the Gate, while Entered tells the test that the request
            // has arrived.
            return Gate == null ? Task.FromResult(NextBatch()) : Task.Run(() =>
            {
                Gate.Wait();
                return NextBatch();
            });
        }

        /// <summary>
        /// Once the queue is empty, every further request gets a batch with no records.
        /// </summary>
        private DocumentRecordsBatch NextBatch() => Batches.Count > 0 ? Batches.Dequeue() : new DocumentRecordsBatch { DocumentRecords = new DocumentRecordDto[0] };

        /// <summary>
        /// An id missing from Edts throws KeyNotFoundException.
        /// </summary>
        public Task<EdtArchive> GetEdt(Guid documentId) => Task.FromResult(new EdtArchive { EdtName = documentId + ".edt", EdtZip = Edts[documentId] });

        public Task SendDocumentReceivedState(Guid documentId)
        {
            Delivered.Add(documentId);
            return Task.CompletedTask;
        }

        public Task SendDocumentDecline(Guid documentId, string reason)
        {
            Declined[documentId] = reason;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each call is added to Sent before the answer is produced, so a failed send still counts
        /// as an attempt. When SendError is set, it comes back as a faulted task.
        /// </summary>
        public Task<DocumentJobDto> CreateDocumentJob(EdtArchive edtArchive)
        {
            Sent.Add(edtArchive);
            return SendError == null ? Task.FromResult(Job) : Task.FromException<DocumentJobDto>(SendError);
        }

        public Task<DocumentJobDto> GetDocumentJob(long documentJobId) => throw new NotSupportedException();
        public Task<FileStreamModel> CreatePrintForm(Guid documentId) => throw new NotSupportedException();
        public Task<Client[]> ClientsList() => throw new NotSupportedException();
        public Task<UserDto[]> UsersToSendNotificationsList(string currentUserAltCode) => throw new NotSupportedException();
        public Task<Dictionary<string, Sed2OrganizationInfo>> GetAvailableOrganizations() => throw new NotSupportedException();
        public Task UpdateOrganizationsUsers(IReadOnlyCollection<Sed2Organization> organizations) => throw new NotSupportedException();

        /// <summary>
        /// Requests are logged in order, and an id missing from Users throws.
        /// </summary>
        public Task<UserDto> GetUserDto(string id)
        {
            UserRequests.Add(id);
            return Task.FromResult(Users[id]);
        }

        public Task<DeclineDto[]> DeclinesList(DateTime fromDateTime, Guid? lastReceivedDeclineId, int pageSize) => throw new NotSupportedException();
    }

    internal sealed class FakeErrorNotifier : IErrorNotifier
    {
        public bool SaveUnverified;
        public int Offers;

        public void Notify(string text, string caption, bool isErrorIcon) { }
        public bool OfferUnsentPackageSaving() => false;

        /// <summary>
        /// Counts each time the processor asks whether to keep an unverified document;
        /// SaveUnverified is the answer.
        /// </summary>
        public bool OfferUnverifiedSignatureSaving()
        {
            Offers++;
            return SaveUnverified;
        }
    }

    internal sealed class ExtendedLogOff : IExtendedLogSettings
    {
        public bool IsEnabled => false;
    }
}
