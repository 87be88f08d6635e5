/*
 * Exercises the participant model and the outgoing-document processor against the real file
 * system, under a fresh temp folder per test. Fakes replace the remote service, the journal and
 * the job store. Each processor test builds an organization whose send, sent and sent-sign folders
 * live under _root, writes one document, and runs OutcomeDocumentProcessor.ProcessAsync. It then
 * checks which files remain or were renamed, what the fake service received, which jobs were
 * recorded and what the journal holds. AppCoreSettings values set here are written to the shared
 * config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.EdtArchiveBuilder;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Metrics;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Logic.Services;
using Pelsalio;
using Photon.Api.Shared.v2._0.Definitions;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Security.Tests.App;
using Security.Tests.LogicJobs;
using Xunit;

namespace Security.Tests.Logic
{
    /// <summary>The tests read and save the test domain's config file: run alone, not beside other tests writing it.</summary>
    [CollectionDefinition("Logic.Config", DisableParallelization = true)]
    public class LogicConfigCollection
    {
    }

    /// <summary>
    /// The participant model's merging of users, the outgoing processor's rules for
    /// files it skips, refuses or sets aside (.err is retried, .errName is not).
    /// </summary>
    [Collection("Logic.Config")]
    public class LogicModelsTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own root folder
        /// and empty fakes.
        /// </summary>
        private readonly string _root = TempDir.Create();
        private readonly FakeJournal _journal = new FakeJournal();
        private readonly FakePhotonService _photon = new FakePhotonService();
        private readonly JobsDb _jobs = new JobsDb();
        /// <summary>
        /// The processor and the tests share this manager, so the queue scan in the failure test
        /// applies the same rules the processor used.
        /// </summary>
        private readonly DocumentFilesManager _files = new DocumentFilesManager(new FileSystem(), new RenteVo("LogicTests") { NoLog = true }, new ExtendedLogOff());

        [Fact]
        public void Organization_merges_users_by_code_and_keeps_one_specific_entry_per_user()
        {
            // The second AddUsers replaces U1 with the lowercase u1 entry, so codes match ignoring
            // case and the newer name wins. A second specific entry for the same user replaces the
            // first, and GetAllUsers puts it in place of the plain user. After it is deleted, both
            // entries are plain users again.
            var org = new Sed2Organization();
            org.AddUsers(new[] { new Sed2User { Code = "U1", Name = "Старое имя" } });
            org.AddUsers(new[] { new Sed2User { Code = "u1", Name = "Новое имя" }, new Sed2User { Code = "U2", Name = "Второй" } });
            var first = Sed2UserWithSpecWorkInfo.CreateInstance(org.Users[0], org.OrganizationInfo);
            var second = Sed2UserWithSpecWorkInfo.CreateInstance(org.Users[0], org.OrganizationInfo);
            org.AddSpecificUser(first);
            org.AddSpecificUser(second);

            Assert.Equal(new[] { "Новое имя", "Второй" }, org.Users.Select(x => x.Name));
            Assert.Same(second, org.GetAllUsers().First());

            org.DeleteSpecificUser(second);
            Assert.Equal(new[] { typeof(Sed2User), typeof(Sed2User) }, org.GetAllUsers().Select(x => x.GetType()));
        }

        [Theory]
        [InlineData("Отчет за 2024.xml", 0, 0)]
        [InlineData("a:b.xml", 0, 1)]
        [InlineData(".xml", 226, 0)]
        [InlineData(".xml", 227, 1)]
        [InlineData("*.xml", 227, 2)]
        public void Outgoing_file_names_are_checked_for_characters_and_length(string name, int padding, int errors)
        {
            // The padding is placed before the name to reach the length limit. ".xml" with 226 x's
            // is 230 characters and passes, while 227 x's make 231 and fail once. "*.xml" at that
            // length fails twice, once for the character and once for the length.
            Assert.Equal(errors, _files.ValidateOutcomeDocumentFileName(new string('x', padding) + name).Length);
        }

        /// <summary>With SaveOutTimeDir a monthly reconciliation file is kept under its report folder and the date.</summary>
        [Theory]
        [InlineData(false, "")]
        [InlineData(true, "Отосланые на ежемесячную отчетность")]
        public async Task Outgoing_file_is_signed_sent_and_its_job_recorded(bool monthlyRevise, string sentFolder)
        {
            // The processor reads this delay from app settings. A value of 30 puts the next status
            // request 30 seconds after sending, which is checked below against a 20 to 31 second
            // window.
            AppCoreSettings.Set("GettingDocumentJobDelaySeconds", "30");
            var org = Organization();
            org.SaveOutTimeDir = monthlyRevise;
            org.DirSendForVerify = monthlyRevise ? TempDir.Sub(_root, "verify") : null;
            var document = Document(org, "doc.txt", "содержимое", org.DirSendForVerify);
            // The expected relative folder under DirSent and DirSentSign: for a monthly file,
            // sentFolder followed by today's date as yyyy.MM.dd; otherwise empty.
            var sub = monthlyRevise ? Path.Combine(sentFolder, DateTime.Now.ToString("yyyy.MM.dd")) : "";
            // Every send gets this pending job with id 42 as its answer.
            _photon.Job = new DocumentJobDto { Id = 42, DocumentId = Guid.NewGuid(), Status = DocumentJobStatus.Pending };

            var result = await Processor().ProcessAsync(_journal, null, Options(), document);

            Assert.True(result.HasProcessed);
            var job = Assert.Single(_jobs.Jobs);
            // The job records the renamed .tmp file as the one being sent and the original name
            // under DirSent as its final place, with the organization name as the client.
            Assert.Equal((42L, document.FileInfo.FullName + ".tmp", Path.Combine(org.DirSent, sub, "doc.txt"), "ООО Ромашка", "Организация"),
                (job.DocumentJobId, job.SendingFileFullName, job.SentFileFullName, job.Client, job.Users));
            Assert.InRange(job.NextJobStatusRequestDateTime, DateTime.UtcNow.AddSeconds(20), DateTime.UtcNow.AddSeconds(31));
            // The .tmp file must still exist after the send.
            Assert.True(File.Exists(job.SendingFileFullName));
            // The archive copy, matched by the pattern "doc *.edt" in DirSentSign, must hold
            // exactly the bytes handed to the service.
            Assert.Equal(_photon.Sent.Single().EdtZip, File.ReadAllBytes(Directory.GetFiles(Path.Combine(org.DirSentSign, sub), "doc *.edt").Single()));
            // The single info row carries the service's document id as its number.
            Assert.Equal(_photon.Job.DocumentId.ToString(), Assert.Single(_journal.Rows, x => x.Type == LogTypes.Info).DocNum);
        }

        [Theory]
        [InlineData("doc.txt.err")]
        [InlineData("doc.txt.TMP")]
        [InlineData("jobs.db")]
        public async Task Files_taken_or_set_aside_earlier_are_skipped(string name)
        {
            // A name ending in .err, the upper-case .TMP suffix, and jobs.db are all passed over.
            // Nothing is sent or journaled, the file stays, and the result reports not processed
            // with the original path.
            var document = Document(Organization(), name, "x");

            var result = await Processor().ProcessAsync(_journal, null, Options(), document);

            Assert.Equal((false, document.FileInfo.FullName), (result.HasProcessed, result.FileName));
            Assert.True(File.Exists(document.FileInfo.FullName));
            Assert.Empty(_journal.Rows);
            Assert.Empty(_photon.Sent);
        }

        [Theory]
        [InlineData("empty.txt", "", null, ".err", "пустой файл")]
        [InlineData("bad:name.txt", "x", null, ".errName", "недопустимые символы")]
        [InlineData("doc.txt", "x", "Получатель не найден", ".err", "Получатель не найден")]
        public async Task Failed_file_is_set_aside_and_only_err_returns_to_the_queue(string name, string text, string serverError, string suffix, string reason)
        {
            // An empty file and a bad name are refused before sending, so the service sees no
            // call. A server error arrives after one send. In each case the file is renamed with
            // the suffix and one error row names the reason, and no job is recorded.
            var org = Organization();
            var document = Document(org, name, text);
            _photon.Job = new DocumentJobDto { Id = 7, Status = DocumentJobStatus.Error, Error = serverError };

            var result = await Processor().ProcessAsync(_journal, null, Options(), document);

            Assert.True(result.HasProcessed);
            Assert.Equal(new[] { name + suffix }, Directory.GetFiles(org.DirSend).Select(Path.GetFileName));
            Assert.Contains(reason, Assert.Single(_journal.Rows, x => x.Type == LogTypes.Error).Detail);
            Assert.Equal(serverError == null ? 0 : 1, _photon.Sent.Count);
            Assert.Empty(_jobs.Jobs);

            // Rescanning the send folder shows the retry rule: a .err file is offered again under
            // its original name, while an .errName file is not offered.
            _files.GettingFilesForSending(org, out var queued);
            Assert.Equal(suffix == ".err" ? new[] { name } : new string[0], queued.Select(x => x.Name));
        }

        /// <summary>An I/O failure after the rename sets the file aside while the service has not accepted it; after that the job is kept and the file waits for it.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Io_failure_sets_the_file_aside_only_before_the_service_accepts_it(bool accepted)
        {
            AppCoreSettings.Set("GettingDocumentJobDelaySeconds", "30");
            var org = Organization();
            var document = Document(org, "doc.txt", "x");
            // accepted: the service returns job 5, but writing the archive copy fails because its
            // folder path runs through an existing file. Not accepted: the send itself throws an
            // IOException.
            if (accepted)
            {
                _photon.Job = new DocumentJobDto { Id = 5, DocumentId = Guid.NewGuid(), Status = DocumentJobStatus.Pending };
                // The archive copy cannot be written: its folder would lie under a file.
                File.WriteAllText(Path.Combine(_root, "blocker"), "");
                org.DirSentSign = Path.Combine(_root, "blocker", "sign");
            }
            else
                _photon.SendError = new IOException("Соединение разорвано");

            var result = await Processor().ProcessAsync(_journal, null, Options(), document);

            Assert.True(result.HasProcessed);
            // Before acceptance, the .tmp file becomes .err. After acceptance, it stays as .tmp
            // and job 5 is recorded.
            Assert.Equal(new[] { accepted ? "doc.txt.tmp" : "doc.txt.err" }, Directory.GetFiles(org.DirSend).Select(Path.GetFileName));
            Assert.Equal(accepted ? new[] { 5L } : new long[0], _jobs.Jobs.Select(x => x.DocumentJobId));
        }

        /// <summary>
        /// Time, file handling, package building and archive building with signing are real. Only
        /// the service client, error notifier, job store and telemetry are fakes.
        /// </summary>
        private OutcomeDocumentProcessor Processor() =>
            new OutcomeDocumentProcessor(new TimeService(), _files, new PackageEdFactory(), new FakeErrorNotifier(), _photon, _jobs,
                new EdtArchiveBuilder(new SignatureService()), new Telemetry(), new RenteVo("LogicTests") { NoLog = true }, new ExtendedLogOff());

        /// <summary>
        /// The 1 MB cap limits content size, and the certificate is created by openssl on first
        /// use.
        /// </summary>
        private static OutcomeDocumentProcessingOptions Options() =>
            new OutcomeDocumentProcessingOptions { SenderAltCode = "ORGA00001001", SenderCertificate = TestCertificate.Value, CompressionRatio = 5, MaxDocumentFileSizeMb = 1 };

        private Sed2Organization Organization() => new Sed2Organization
        {
            OrganizationInfo = new Sed2OrganizationInfo("ORGA00001000", "ООО Ромашка"),
            DirSend = TempDir.Sub(_root, "send"), DirSent = TempDir.Sub(_root, "sent"), DirSentSign = TempDir.Sub(_root, "sentSign")
        };

        /// <summary>
        /// The file is written before its info is built. dir lets a test place it outside DirSend.
        /// </summary>
        private static OutcomeDocumentInfo Document(Sed2Organization org, string name, string text, string dir = null)
        {
            var path = Path.Combine(dir ?? org.DirSend, name);
            File.WriteAllText(path, text);
            return new OutcomeDocumentInfo { FileInfo = new FileSystem().FileInfo.New(path), ClientInteraction = org };
        }

        private sealed class Telemetry : IFilePreparingForSendingOperationTelemetryCollector
        {
            public void Report(long elapsed) { }
        }

        private sealed class JobsDb : IDocumentJobsService
        {
            /// <summary>
            /// Holds the jobs in the order added; the lookup method is not used by these tests and
            /// throws.
            /// </summary>
            public readonly List<DocumentJobInfo> Jobs = new List<DocumentJobInfo>();

            public Task AddJobToDbAsync(DocumentJobInfo documentJobInfo)
            {
                Jobs.Add(documentJobInfo);
                return Task.CompletedTask;
            }

            public Task<FindAndProcessJobStatus> FindAndProcessDocumentJob(IProcessingJournal processingJournal, int documentJobDelaySeconds) => throw new NotSupportedException();
        }
    }
}
