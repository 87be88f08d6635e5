/*
 * Runs the document pipeline end to end with a real certificate and real files. EdtArchiveBuilder
 * signs and packs a file, the fake service hands those bytes back to LoadEdPackage or
 * IncomeDocumentProcessor, and the tests check the unpacked metadata, content and detached
 * signature. Other tests check how PackageEdFactory fills the metafile per folder and participant,
 * how broken incoming packages are declined, and how both searchers fill a task pool and stop
 * after a cancel. The sender certificate is in the Root store only while a test runs.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using CryptographyStandart;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.EdtArchiveBuilder;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Logic.NewDocumentsSearcher;
using CryptoPortal.Logic.Services;
using Pelsalio;
using Security.Tests.Crypto;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.Users;
using Xunit;

namespace Security.Tests.LogicJobs
{
    public class LogicJobsTests : IDisposable
    {
        /// <summary>
        /// UserCode is both the sender code in Options and the code of the specific user, so a
        /// package sent by the test user carries it.
        /// </summary>
        private const string OrgCode = "ABCD00001000";
        private const string UserCode = "ABCD00001007";

        private readonly string _root = TempDir.Create();

        // CanWorkWithOutcomeFolders reads the app setting 'Sed' through SpecDepSettings.
        static LogicJobsTests() => Security.Tests.App.AppCoreSettings.Set("Sed", "1");

        // An incoming signature is checked up to a trusted root: the sender's certificate is one while a test runs.
        private static readonly X509Certificate2 Sender = new X509Certificate2(TestCertificate.Value.RawData);
        /// <summary>
        /// The Root store entry is added before every test, because xUnit builds a new instance for
        /// each one.
        /// </summary>
        public LogicJobsTests() => CryptoFixture.SetInStore(StoreName.Root, true, Sender);
        /// <summary>
        /// xUnit calls Dispose after each test, whether it passed or failed, which removes the root
        /// again.
        /// </summary>
        public void Dispose() => CryptoFixture.SetInStore(StoreName.Root, false, Sender);

        /// <summary>
        /// name keeps each organization's folders in a separate tree, so two organizations in one
        /// test share no folders.
        /// </summary>
        private Sed2Organization Organization(string name = "org")
        {
            var dir = TempDir.Sub(_root, name);
            return new Sed2Organization
            {
                OrganizationInfo = new Sed2OrganizationInfo(OrgCode, "ООО Ромашка"),
                DirSend = TempDir.Sub(dir, "send"), DirSent = TempDir.Sub(dir, "sent"), DirSentSign = TempDir.Sub(dir, "sentSign"),
                DirSendForVerify = TempDir.Sub(dir, "verify"), DirSendToEverydayVerify = TempDir.Sub(dir, "daily"),
                DirReceive = TempDir.Sub(dir, "receive"), DirReceiveSign = TempDir.Sub(dir, "receiveSign"),
                DirReceiveErr = TempDir.Sub(dir, "receiveErr"), DirReceivePrint = TempDir.Sub(dir, "receivePrint"),
                IsGetReceivePrint = true
            };
        }

        /// <summary>
        /// Creates a user with its own folders under "user" and registers it on the organization,
        /// so lookups by UserCode resolve to this entry.
        /// </summary>
        private Sed2UserWithSpecWorkInfo SpecificUser(Sed2Organization organization)
        {
            var user = Sed2UserWithSpecWorkInfo.CreateInstance(new Sed2User { Code = UserCode, Name = "Иванов И.И." }, organization.OrganizationInfo);
            var dir = TempDir.Sub(_root, "user");
            user.DirSend = TempDir.Sub(dir, "send");
            user.DirSent = TempDir.Sub(dir, "sent");
            user.DirSentSign = TempDir.Sub(dir, "sentSign");
            user.DirReceive = TempDir.Sub(dir, "receive");
            user.DirReceiveSign = TempDir.Sub(dir, "receiveSign");
            user.DirReceiveErr = TempDir.Sub(dir, "receiveErr");
            organization.AddSpecificUser(user);
            return user;
        }

        private static OutcomeDocumentInfo Document(string dir, string name, string text, ISed2ClientInteractionEntity clientInteraction)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return new OutcomeDocumentInfo { FileInfo = new FileSystem().FileInfo.New(path), ClientInteraction = clientInteraction };
        }

        private static OutcomeDocumentProcessingOptions Options(int maxMb = 1) =>
            new OutcomeDocumentProcessingOptions { SenderAltCode = UserCode, SenderCertificate = TestCertificate.Value, CompressionRatio = 5, MaxDocumentFileSizeMb = maxMb };

        private static EdtArchiveBuildingResult BuildEdt(OutcomeDocumentInfo document, int maxMb = 1)
        {
            var content = File.ReadAllBytes(document.FileInfo.FullName);
            var packageEd = new PackageEdFactory().GetPackageEd(document, UserCode, TestCertificate.Value);
            return new EdtArchiveBuilder(new SignatureService()).Build(document, content, packageEd, Options(maxMb), null);
        }

        /// <summary>
        /// Rebuilds an .edt after changing its entries. The outer zip holds one .edp, whose data is
        /// itself a zip of files. change is applied to each inner entry, then both levels are
        /// zipped again, and the outer entry keeps its name.
        /// </summary>
        private static byte[] Rezip(byte[] edt, Func<CpFileData, CpFileData> change)
        {
            var edp = edt.Unzip().Single();
            var entries = new ArrayList(edp.Data.Unzip().Select(change).ToList());
            return new ArrayList { new CpFileData(edp.Name, entries.Zip(5)) }.Zip(5);
        }

        [Fact]
        public async Task EdtArchiveBuilder_MakesEdtThatLoadEdPackageReadsBackWithVerifyingSignature()
        {
            var organization = Organization();
            var document = Document(organization.DirSend, "Отчёт 1.xml", "<a>данные</a>", organization);

            var result = BuildEdt(document);
            Assert.True(result.IsSuccessful, result.ErrorMessage);

            var photon = new FakePhotonService();
            var id = Guid.NewGuid();
            // LastSuccessfulFileProcessingResult holds the finished .edt bytes, which the fake
            // service serves back under a new id.
            photon.Edts[id] = result.LastSuccessfulFileProcessingResult;
            var edpData = await photon.LoadEdPackage(id.ToString());

            var content = File.ReadAllBytes(document.FileInfo.FullName);
            Assert.Equal("Отчёт 1.xml", edpData.PackageEd.ed_info.original_file_name);
            Assert.Equal(OrgCode, edpData.PackageEd.parties_info.recipients[0].party_edo.party_code);
            var sender = edpData.PackageEd.parties_info.sender;
            Assert.Equal((OrgCode, UserCode, TestCertificate.Value.SerialNumber), (sender.party_edo.party_code, sender.user_edo.user_code, sender.certificate_serial));
            // The unpacked file must equal the original bytes. The single detached signature must
            // verify against those bytes and fail for any other data.
            Assert.Equal(content, edpData.SendFile.Data);
            var sig = Assert.Single(edpData.SendFileSig);
            new StandartCryptoAdapter().VerifyDetached(sig.Data, content);
            Assert.ThrowsAny<Exception>(() => new StandartCryptoAdapter().VerifyDetached(sig.Data, new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void EdtArchiveBuilder_RefusesContentOverMaxDocumentFileSize()
        {
            var organization = Organization();
            // 1024 * 1024 + 1 bytes is one byte over the 1 MB cap in Options. The build must fail
            // with a message naming the limit and return no bytes.
            var document = Document(organization.DirSend, "big.xml", new string('x', 1024 * 1024 + 1), organization);

            var result = BuildEdt(document);

            Assert.True(result.HasErrors);
            Assert.Contains("1 Мб", result.ErrorMessage);
            Assert.Empty(result.LastSuccessfulFileProcessingResult);
        }

        /// <summary>
        /// Send folder: no type or comparison flag, and the recipient is the organization with the
        /// user's code. Verify folder: type CP02 with comparison "1". Daily folder with an .xbrl
        /// file: CP02 with "0". With IsBankOfRussia set, the type is B001, the recipient is the
        /// user's code and the user field is empty.
        /// </summary>
        [Theory]
        [InlineData("send", "report.xml", false, null, null, OrgCode, UserCode)]
        [InlineData("verify", "report.xml", false, "CP02", "1", OrgCode, UserCode)]
        [InlineData("daily", "report.xbrl", false, "CP02", "0", OrgCode, UserCode)]
        [InlineData("send", "report.xml", true, "B001", null, UserCode, "")]
        public void PackageEdFactory_FillsMetafileByInteractionType(string folder, string fileName, bool bankOfRussia, string typeId, string typeCompare, string partyCode, string userCode)
        {
            var organization = Organization();
            var user = SpecificUser(organization);
            // The user shares the organization's verify and daily folders, so the file's folder
            // alone selects the case.
            user.DirSendForVerify = organization.DirSendForVerify;
            user.DirSendToEverydayVerify = organization.DirSendToEverydayVerify;
            user.IsBankOfRussia = bankOfRussia;
            var dir = folder == "send" ? user.DirSend : folder == "verify" ? user.DirSendForVerify : user.DirSendToEverydayVerify;
            var document = Document(dir, fileName, "<a/>", user);

            var packageEd = new PackageEdFactory().GetPackageEd(document, UserCode, TestCertificate.Value);

            Assert.Equal(fileName, packageEd.ed_info.original_file_name);
            Assert.Equal(typeId, packageEd.properties_ed.document_type.id);
            Assert.Equal(typeCompare, packageEd.properties_ed.add_properties?.type_compare);
            Assert.Equal(partyCode, packageEd.parties_info.recipients[0].party_edo.party_code);
            Assert.Equal(userCode, packageEd.parties_info.recipients[0].user_edo.user_code);
        }

        [Fact]
        public void PackageEdFactory_RejectsDailyReconciliationFileOfWrongFormat()
        {
            var organization = Organization();
            // A .txt file in the daily folder must make GetPackageEd throw, with a message about
            // the daily reconciliation.
            var document = Document(organization.DirSendToEverydayVerify, "report.txt", "text", organization);

            var exception = Assert.ThrowsAny<Exception>(() => new PackageEdFactory().GetPackageEd(document, UserCode, TestCertificate.Value));
            Assert.Contains("ежедневную сверку", exception.Message);
        }

        /// <summary>
        /// Returns the processor together with the fakes it was built from, so tests can prime the
        /// service and then read the pool, journal and notifier.
        /// </summary>
        private (IncomeDocumentProcessor, FakePhotonService, FakeJournal, FakePrintFormPool, FakeErrorNotifier) IncomeProcessor()
        {
            var photon = new FakePhotonService();
            var printForms = new FakePrintFormPool();
            var notifier = new FakeErrorNotifier();
            var filesManager = new DocumentFilesManager(new FileSystem(), RenteVo.Instance, new ExtendedLogOff());
            return (new IncomeDocumentProcessor(photon, filesManager, notifier, printForms, new TimeService(), RenteVo.Instance), photon, new FakeJournal(), printForms, notifier);
        }

        /// <summary>
        /// Only XML files qualify for print forms here.
        /// </summary>
        private static IncomeDocumentProcessingOptions IncomeOptions => new IncomeDocumentProcessingOptions { AllowedPrintFormsFileTypes = new[] { "XML" } };

        [Fact]
        public async Task IncomeDocumentProcessor_SavesFileAndSignaturesMarksDeliveredAndQueuesPrintForm()
        {
            var (processor, photon, journal, printForms, _) = IncomeProcessor();
            var organization = Organization();
            // The source file is written to an "out" folder away from the receive folders, so any
            // file found there later can only come from the processor.
            var document = Document(TempDir.Sub(_root, "out"), "Выписка.xml", "<v>1</v>", organization);
            var id = Guid.NewGuid();
            // The .edt built from that file is what the fake service returns for id.
            photon.Edts[id] = BuildEdt(document).LastSuccessfulFileProcessingResult;

            var result = await processor.ProcessAsync(journal, null, IncomeOptions,
                new IncomeDocumentInfo { DocumentRecord = new DocumentRecordDto { Id = id }, ClientInteraction = organization });

            Assert.True(result.HasProcessed);
            Assert.Equal("<v>1</v>", File.ReadAllText(Path.Combine(organization.DirReceive, "Выписка.xml")));
            Assert.Equal("Выписка.xml.sig", Path.GetFileName(Assert.Single(Directory.GetFiles(organization.DirReceiveSign))));
            Assert.Equal(new[] { id }, photon.Delivered);
            Assert.Empty(photon.Declined);
            var printForm = Assert.Single(printForms.Queued);
            Assert.Equal(id.ToString(), printForm.DocUniqueId);
            // FilePath may end with a directory separator, so it is trimmed before comparing it
            // with DirReceivePrint.
            Assert.Equal(organization.DirReceivePrint, printForm.FilePath.TrimEnd(Path.DirectorySeparatorChar));
            Assert.Equal(id.ToString(), Assert.Single(journal.PrintForms)[0]);
        }

        /// <summary>
        /// Only a bad signature in debug mode is accepted, because only then is the notifier asked,
        /// and it answers yes. Every other breakage is declined, saved to DirReceiveErr and
        /// journaled as an error.
        /// </summary>
        [Theory]
        [InlineData("garbage", false, false)]
        [InlineData("no-edinf", false, false)]
        [InlineData("bad-signature", false, false)]
        [InlineData("bad-signature", true, true)]
        [InlineData("untrusted", false, false)]
        public async Task IncomeDocumentProcessor_DeclinesBrokenPackageAndSavesItToErrorFolder(string breakage, bool debugMode, bool accepted)
        {
            var (processor, photon, journal, printForms, notifier) = IncomeProcessor();
            // The user would keep an unverified document, but is asked only in debug mode.
            notifier.SaveUnverified = true;
            var options = IncomeOptions;
            options.IsRunningInDebugMode = debugMode;
            var organization = Organization();
            var edt = BuildEdt(Document(TempDir.Sub(_root, "out"), "doc.xml", "<v>1</v>", organization)).LastSuccessfulFileProcessingResult;
            var id = Guid.NewGuid();
            // garbage is not a zip at all. no-edinf renames the EDINF.XML entry away. The
            // bad-signature case swaps the document bytes, so the signature no longer matches
            // them. untrusted keeps a valid package but removes its signer from Root before
            // processing.
            photon.Edts[id] = breakage == "garbage" ? new byte[] { 1, 2, 3, 4 }
                : breakage == "no-edinf" ? Rezip(edt, x => x.Name == "EDINF.XML" ? new CpFileData("other.xml", x.Data) : x)
                : breakage == "untrusted" ? edt : Rezip(edt, x => x.Name == "doc.xml" ? new CpFileData(x.Name, new byte[] { 9, 9 }) : x);
            if (breakage == "untrusted")
                CryptoFixture.SetInStore(StoreName.Root, false, Sender);

            var result = await processor.ProcessAsync(journal, null, options,
                new IncomeDocumentInfo { DocumentRecord = new DocumentRecordDto { Id = id }, ClientInteraction = organization });

            Assert.True(result.HasProcessed);
            Assert.Equal(debugMode ? 1 : 0, notifier.Offers);
            Assert.Equal(accepted, photon.Delivered.Contains(id));
            Assert.Equal(!accepted, photon.Declined.ContainsKey(id));
            // An accepted document lands in DirReceive and is marked delivered. Otherwise it is
            // declined instead, and a copy is left in DirReceiveErr.
            Assert.Equal(accepted ? 1 : 0, Directory.GetFiles(organization.DirReceive).Length);
            Assert.Equal(!accepted, Directory.GetFiles(organization.DirReceiveErr).Any());
            Assert.Equal(!accepted, journal.Rows.Any(x => x.Type == CryptoPortal.Logic.Enums.LogTypes.Error));
        }

        [Fact]
        public async Task NewOutcomeDocumentsSearcher_QueuesEachFileWithItsParticipantAndJournalsRejectedFolders()
        {
            // broken has DirSent pointing to a folder that does not exist, so its folders are
            // rejected, a journal row names that path, and d.xml is never queued. c.xml in the
            // user's send folder is queued with the user as its participant.
            var organization = Organization();
            var user = SpecificUser(organization);
            File.WriteAllText(Path.Combine(organization.DirSend, "a.xml"), "a");
            File.WriteAllText(Path.Combine(organization.DirSendForVerify, "b.xml"), "b");
            File.WriteAllText(Path.Combine(user.DirSend, "c.xml"), "c");
            var broken = Organization("broken");
            broken.DirSent = Path.Combine(_root, "missing");
            File.WriteAllText(Path.Combine(broken.DirSend, "d.xml"), "d");
            var pool = new FakePool<OutcomeDocumentInfo>();
            var journal = new FakeJournal();
            var searcher = new NewOutcomeDocumentsSearcher(pool, new DocumentFilesManager(new FileSystem(), RenteVo.Instance, new ExtendedLogOff()));

            await searcher.Search(2, pool, journal, new NewDocumentsSearcherOptions { Sed2Organizations = new[] { organization, broken }.ToList() }, CancellationToken.None);

            // Start and Finish run once for the whole search, not once per organization.
            Assert.Equal((1, 1), (pool.Starts, pool.Finishes));
            Assert.Equal(new[] { "a.xml", "b.xml", "c.xml" }, pool.Queued.Select(x => x.FileInfo.Name).OrderBy(x => x));
            Assert.Same(user, pool.Queued.Single(x => x.FileInfo.Name == "c.xml").ClientInteraction);
            Assert.Contains(journal.Rows, x => x.Detail.Contains("missing"));
        }

        [Fact]
        public async Task NewIncomeDocumentsSearcher_QueuesEachRecordOnceWithItsParticipant()
        {
            // u1 resolves to UserCode and so to the specific user, while u2 resolves to a code
            // with no specific user and so to the organization. unknown is journaled by id and
            // skipped before any user lookup, which is why u1 is fetched only once. The repeated
            // forUser in the second batch is not queued again.
            var organization = Organization();
            var user = SpecificUser(organization);
            // The server sends the sender's user id; the participant is matched by that user's code.
            var forOrganization = new DocumentRecordDto { Id = Guid.NewGuid(), SenderClientCode = OrgCode, SenderUserId = "u2" };
            var forUser = new DocumentRecordDto { Id = Guid.NewGuid(), SenderClientCode = OrgCode, SenderUserId = "u1" };
            var unknown = new DocumentRecordDto { Id = Guid.NewGuid(), SenderClientCode = "ZZZZ00001000", SenderUserId = "u1" };
            var photon = new FakePhotonService();
            photon.Users["u1"] = new UserDto { Code = UserCode };
            photon.Users["u2"] = new UserDto { Code = "ABCD00001099" };
            photon.Batches.Enqueue(new DocumentRecordsBatch { HasMoreDocuments = true, DocumentRecords = new[] { forOrganization, forUser, unknown } });
            photon.Batches.Enqueue(new DocumentRecordsBatch { HasMoreDocuments = true, DocumentRecords = new[] { forUser } });
            var pool = new FakePool<IncomeDocumentInfo>();
            var journal = new FakeJournal();

            await new NewIncomeDocumentsSearcher(photon, pool).Search(2, pool, journal, new NewDocumentsSearcherOptions { Sed2Organizations = new[] { organization }.ToList() }, CancellationToken.None);

            Assert.Equal((1, 1, 2), (pool.Starts, pool.Finishes, photon.BatchRequests));
            Assert.Equal(new[] { forOrganization, forUser }, pool.Queued.Select(x => x.DocumentRecord));
            Assert.Same(organization, pool.Queued[0].ClientInteraction);
            Assert.Same(user, pool.Queued[1].ClientInteraction);
            Assert.Equal(unknown.Id.ToString(), Assert.Single(journal.Rows).DocNum);
            Assert.Equal(new[] { "u2", "u1" }, photon.UserRequests);
        }

        [Fact]
        public async Task Searchers_QueueNothingAfterCancel()
        {
            var organization = Organization();
            File.WriteAllText(Path.Combine(organization.DirSend, "a.xml"), "a");
            File.WriteAllText(Path.Combine(organization.DirSend, "b.xml"), "b");
            var options = new NewDocumentsSearcherOptions { Sed2Organizations = new[] { organization }.ToList() };
            var photon = new FakePhotonService();
            photon.Batches.Enqueue(new DocumentRecordsBatch { HasMoreDocuments = true, DocumentRecords = new[] {
                new DocumentRecordDto { Id = Guid.NewGuid(), SenderClientCode = OrgCode }, new DocumentRecordDto { Id = Guid.NewGuid(), SenderClientCode = OrgCode } } });

            // OnQueue cancels right after the first item is queued. So one of the two files and
            // one of the two records get queued, Finish still runs, and the income searcher makes
            // no further batch request.
            var cts = new CancellationTokenSource();
            var outcomePool = new FakePool<OutcomeDocumentInfo> { OnQueue = cts.Cancel };
            await new NewOutcomeDocumentsSearcher(outcomePool, new DocumentFilesManager(new FileSystem(), RenteVo.Instance, new ExtendedLogOff()))
                .Search(2, outcomePool, new FakeJournal(), options, cts.Token);

            cts = new CancellationTokenSource();
            var incomePool = new FakePool<IncomeDocumentInfo> { OnQueue = cts.Cancel };
            await new NewIncomeDocumentsSearcher(photon, incomePool).Search(2, incomePool, new FakeJournal(), options, cts.Token);

            Assert.Equal((1, 1), (outcomePool.Queued.Count, outcomePool.Finishes));
            Assert.Equal((1, 1, 1), (incomePool.Queued.Count, incomePool.Finishes, photon.BatchRequests));
        }
    }
}
