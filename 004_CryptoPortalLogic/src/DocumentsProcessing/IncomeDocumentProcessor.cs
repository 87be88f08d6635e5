/*
 * Takes one incoming document through a fixed order of steps in ProcessAsync: load the package,
 * optional schema check, signature check, saving, the received state, the journal row and the
 * print-form queue, with each step timed in the extended log. SaveFiles and SaveEdp write through
 * IDocumentFilesManager into the participant's folders, sharing one optional date subfolder. Any
 * exception in that path moves control to one catch, which journals the error, stores what arrived
 * through SaveFailedDocument and sends a decline. Both outcomes return HasProcessed = true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Services;
using CryptographyStandart;
using Pelsalio;

namespace CryptoPortal.Logic.DocumentsProcessing
{
    /// <summary>
    /// Принимает один входящий документ: распаковывает пакет, проверяет метафайл и подписи, сохраняет файл и подписи
    /// в папки участника, отмечает документ полученным и ставит в очередь его печатную форму.
    /// При ошибке сохраняет принятое в папку ошибок и отправляет отказ.
    /// </summary>
    public sealed class IncomeDocumentProcessor
    {
        private readonly IPhotonService _photonService;
        private readonly IDocumentFilesManager _documentFilesManager;
        private readonly IErrorNotifier _errorNotifier;
        private readonly IPrintFormTasksPool _printFormTasksPool;
        private readonly ITimeService _timeService;
        private readonly ILogger _logger;

        public IncomeDocumentProcessor(
            IPhotonService photonService,
            IDocumentFilesManager documentFilesManager,
            IErrorNotifier errorNotifier,
            IPrintFormTasksPool printFormTasksPool,
            ITimeService timeService,
            ILogger logger)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _documentFilesManager = documentFilesManager ?? throw new ArgumentNullException(nameof(documentFilesManager));
            _errorNotifier = errorNotifier ?? throw new ArgumentNullException(nameof(errorNotifier));
            _printFormTasksPool = printFormTasksPool ?? throw new ArgumentNullException(nameof(printFormTasksPool));
            _timeService = timeService ?? throw new ArgumentNullException(nameof(timeService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// FileName is the saved full path on success and the package file name, or null, on
        /// failure.
        /// </summary>
        public async Task<DocumentProcessingResult> ProcessAsync(IProcessingJournal processingJournal, IExtendedTimedLogger extLog, IncomeDocumentProcessingOptions options, IncomeDocumentInfo incomeDocInfo)
        {
            var documentId = incomeDocInfo.DocumentRecord.Id;
            var clientInteraction = incomeDocInfo.ClientInteraction;
            var nodeName = clientInteraction.OrganizationInfo?.Name;
            var userName = clientInteraction.GetRecipientsNames();
            // Declared outside the try so the catch can tell whether the package arrived: null
            // means loading failed.
            EdpData edpData = null;

            extLog?.Log("Начало приема из Фотон входящего " + documentId);
            try
            {
                edpData = await _photonService.LoadEdPackage(documentId.ToString());
                var fileName = edpData.SendFile.Name;
                extLog?.Log("Время загрузки пакета для файла " + fileName);

                // Checked only when a schema path is set; a schema failure throws into the catch.
                if (!string.IsNullOrEmpty(options.CheckIncomeXsdPath))
                    edpData.PackageEd.Serialize().CheckSchemas(options.CheckIncomeXsdPath);

                // As on the outgoing side, the user is asked only in debug mode; otherwise the document fails.
                if (!AreSignaturesValid(edpData) && !(options.IsRunningInDebugMode == true && _errorNotifier.OfferUnverifiedSignatureSaving()))
                    throw new Exception("Подпись файла " + fileName + " не прошла проверку");
                extLog?.Log("Время проверки подписей файла " + fileName);

                // With SaveInTimeDir a local-time yyyy.MM.dd subfolder is used for the file,
                // signatures, EDP and print form alike.
                var subDirectory = clientInteraction.SaveInTimeDir ? _timeService.GetLocalNow().ToString("yyyy.MM.dd") : string.Empty;
                // Only the document file's full name is kept, for the journal and the result.
                var savedFileFullName = SaveFiles(clientInteraction.DirReceive, subDirectory, new[] { edpData.SendFile });
                SaveFiles(clientInteraction.DirReceiveSign, subDirectory, edpData.SendFileSig);
                if (clientInteraction.ShouldSaveIncomeEdpWithM4d)
                    await SaveEdp(documentId, Path.Combine(clientInteraction.DirReceiveEdp, subDirectory));
                extLog?.Log("Время сохранения файла " + fileName);

                // The received state is sent only after every save succeeded; a save error leads
                // to a decline instead.
                await _photonService.SendDocumentReceivedState(documentId);

                // docId is null and the GUID text is passed as docNum, so the "Документ" column
                // shows the GUID.
                processingJournal.AddJournalRowDocInfo(LogTypes.Info, DirectionTypes.INCOME, null, documentId.ToString(), nodeName, userName,
                    Path.GetFileName(savedFileFullName), "Файл получен из " + ExternalSystem.Name, addToDocJournal: true);

                // A print form is queued only when the participant wants it and the file's
                // extension is allowed.
                if (clientInteraction.IsGetReceivePrint && options.AllowedPrintFormsFileTypes.IsAllowedPrintFormExtension(fileName.GetFileExtension()))
                    QueuePrintForm(processingJournal, documentId.ToString(), Path.Combine(clientInteraction.DirReceivePrint, subDirectory), nodeName, userName, fileName);

                return new DocumentProcessingResult { HasProcessed = true, FileName = savedFileFullName };
            }
            catch (Exception exception)
            {
                // One level of inner exception goes into the reason; only the reason is sent with
                // the decline, while errorMessage with the stack trace stays in logs and journal.
                var reason = exception.InnerException == null ? exception.Message : exception.Message + ": " + exception.InnerException.Message;
                var errorMessage = "Ошибка приема документа " + documentId + "\n\nMessage:\n" + reason + "\n\nStackTrace:\n" + exception.StackTrace;
                _logger.WriteException(errorMessage, exception);
                processingJournal.AddJournalRowDocInfo(LogTypes.Error, DirectionTypes.INCOME, null, documentId.ToString(), nodeName, userName,
                    edpData?.SendFile?.Name, errorMessage, addToDocJournal: true);

                // Saving and declining each have their own try, so a failure in one doesn't skip
                // the other.
                try
                {
                    await SaveFailedDocument(documentId, clientInteraction.DirReceiveErr, edpData);
                }
                catch (Exception saveException)
                {
                    _logger.WriteException(saveException);
                }

                try
                {
                    await _photonService.SendDocumentDecline(documentId, reason);
                }
                catch (Exception declineException)
                {
                    _logger.WriteException(declineException);
                    // A failed decline shows only in the general journal, not as document info.
                    processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.INCOME, null, documentId.ToString(), nodeName, userName,
                        edpData?.SendFile?.Name, "Ошибка отправки отказа по документу " + documentId + ": " + declineException.Message);
                }

                return new DocumentProcessingResult { HasProcessed = true, FileName = edpData?.SendFile?.Name };
            }
        }

        /// <summary>
        /// Каждая открепленная подпись проверяется по файлу; документ без подписей проверять нечем.
        /// </summary>
        private static bool AreSignaturesValid(EdpData edpData)
        {
            // An exception from VerifyDetached on any one signature makes the whole document
            // invalid.
            var cryptoAdapter = new StandartCryptoAdapter();
            foreach (var sig in edpData.SendFileSig ?? new List<CpFileData>())
            {
                try
                {
                    cryptoAdapter.VerifyDetached(sig.Data, edpData.SendFile.Data);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the full name of the first file written. Only the name part of a zip entry is used, so every
        /// file lands in the given folder.
        /// </summary>
        private string SaveFiles(string directoryName, string subDirectory, IEnumerable<CpFileData> files)
        {
            var directoryFullName = _documentFilesManager.CreateMissedSubdirectories(directoryName, subDirectory);
            // ToList makes every file be written before FirstOrDefault takes the first name;
            // without it only the first write would run. Empty input gives null.
            return files.Select(file => _documentFilesManager.WriteFile(Path.Combine(directoryFullName, Path.GetFileName(file.Name)), file.Data)).ToList().FirstOrDefault();
        }

        private async Task SaveEdp(Guid documentId, string directoryName)
        {
            var edt = await _photonService.GetEdt(documentId);
            // First throws when no entry ends in ".EDP"; ToUpper makes that check
            // case-insensitive, and the exception reaches the catch in ProcessAsync.
            var edp = edt.EdtZip.Unzip().First(z => z.Name.ToUpper().EndsWith(".EDP"));
            _documentFilesManager.WriteFile(Path.Combine(directoryName, Path.GetFileName(edp.Name)), edp.Data);
        }

        /// <summary>
        /// A package that could not be read is saved as the .edt that arrived.
        /// </summary>
        private async Task SaveFailedDocument(Guid documentId, string directoryName, EdpData edpData)
        {
            // A loaded file goes with its signatures straight into the error folder, with no date
            // subfolder.
            if (edpData?.SendFile != null)
            {
                SaveFiles(directoryName, string.Empty, new[] { edpData.SendFile }.Concat(edpData.SendFileSig ?? new List<CpFileData>()));
                return;
            }

            var edt = await _photonService.GetEdt(documentId);
            // E.g. an EdtName of "abc.zip" is written as "abc.edt"; without EdtName the GUID text
            // gets ".edt".
            _documentFilesManager.WriteFile(Path.Combine(directoryName, Path.ChangeExtension(Path.GetFileName(edt.EdtName ?? documentId.ToString()), ".edt")), edt.EdtZip);
        }

        private void QueuePrintForm(IProcessingJournal processingJournal, string documentId, string printFormDirectory, string nodeName, string userName, string fileName)
        {
            try
            {
                // The same id serves as document and print-form id; the row exists before queuing,
                // so the pool's later updates find it by DocId.
                processingJournal.AddPrintFormToGridAndDb(documentId, documentId, nodeName, userName, fileName,
                    logRecDetail: "Печатная форма ожидает приема", status: (int)PrintFormDownloadStatus.Receiving);
                _printFormTasksPool.QueueTask(new PrintFormInfo { DocUniqueId = documentId, FilePath = printFormDirectory, TryCounter = 0 });
            }
            catch (Exception exception)
            {
                // A queuing error is logged and journaled, not rethrown, so the document stays
                // received.
                _logger.WriteException(exception);
                processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.INCOME, null, documentId, nodeName, userName, fileName,
                    "Ошибка постановки в очередь печатной формы: " + exception.Message);
            }
        }
    }
}
