/*
 * Sends one outgoing file. It checks the file, renames it to a temporary name, builds an archive
 * from it and submits the archive to the service as a send job. The job is stored so that
 * DocumentJobProcessor can later move the file to its sent path. Failures before the service
 * accepts the document set the file aside through SaveFailedOutcomeDocument for reprocessing.
 * After acceptance the file stays under its temporary name for its job. CalculateSentFileDirectory
 * and CalculateSentFileFullName build the sent paths, and SaveEdtArchive can write a copy of the
 * archive under the signature folder. ProcessAsync catches errors and turns them into log lines
 * and journal rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.DocumentJobsProcessing;
using CryptoPortal.Logic.EdtArchiveBuilder;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Exceptions;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Helpers;
using CryptoPortal.Logic.Metrics;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Logic.Services;
using Pelsalio;
using Photon.Api.Shared.v2._0.Definitions;
using Photon.Api.Shared.v2._0.Dtos.Documents;

namespace CryptoPortal.Logic.DocumentsProcessing
{
    public sealed class OutcomeDocumentProcessor
    {
        private readonly IDocumentFilesManager _documentFilesManager;
        private readonly IDocumentJobsService _documentJobsService;
        private readonly IEdtArchiveBuilder _edtArchiveBuilder;
        private readonly IErrorNotifier _errorNotifier;
        private readonly IPackageEdFactory _packageEdFactory;
        private readonly IPhotonService _photonService;
        private readonly ITimeService _timeService;
        private readonly IFilePreparingForSendingOperationTelemetryCollector _preparingTelemetryCollector;
        private readonly ILogger _logger;
        private readonly IExtendedLogSettings _extendedLogSettings;

        public OutcomeDocumentProcessor(
            ITimeService timeService,
            IDocumentFilesManager documentFilesManager,
            IPackageEdFactory packageEdFactory,
            IErrorNotifier errorNotifier,
            IPhotonService photonService,
            IDocumentJobsService documentJobsService,
            IEdtArchiveBuilder edtArchiveBuilder,
            IFilePreparingForSendingOperationTelemetryCollector preparingTelemetryCollector,
            ILogger logger,
            IExtendedLogSettings extendedLogSettings)
        {
            _timeService = timeService ?? throw new ArgumentNullException(nameof(timeService));
            _documentFilesManager = documentFilesManager ?? throw new ArgumentNullException(nameof(documentFilesManager));
            _packageEdFactory = packageEdFactory ?? throw new ArgumentNullException(nameof(packageEdFactory));
            _errorNotifier = errorNotifier ?? throw new ArgumentNullException(nameof(errorNotifier));
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _documentJobsService = documentJobsService ?? throw new ArgumentNullException(nameof(documentJobsService));
            _edtArchiveBuilder = edtArchiveBuilder ?? throw new ArgumentNullException(nameof(edtArchiveBuilder));
            _preparingTelemetryCollector = preparingTelemetryCollector ?? throw new ArgumentNullException(nameof(preparingTelemetryCollector));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _extendedLogSettings = extendedLogSettings ?? throw new ArgumentNullException(nameof(extendedLogSettings));
        }

        /// <summary>
        /// Files with an .err, .tmp or .db extension are skipped, compared in lower case, so A.TMP
        /// is skipped and a.xml is processed.
        /// </summary>
        private static bool IsFileRequiringProcessing(System.IO.Abstractions.IFileInfo fileInfo)
        {
            return !new[] { ".err", ".tmp", ".db" }.Contains(fileInfo.Extension.ToLower());
        }

        /// <summary>
        /// Returns HasProcessed false only when the file is skipped or cannot be renamed; every
        /// other path, including caught failures, returns true with the original full name.
        /// </summary>
        public async Task<DocumentProcessingResult> ProcessAsync(IProcessingJournal processingJournal, IExtendedTimedLogger extLog, OutcomeDocumentProcessingOptions options, OutcomeDocumentInfo outcomeDocInfo)
        {
            // The original and sending names start equal and differ only after a successful
            // rename, which the IOException handler uses to tell whether the file was already
            // taken.
            var originalFileFullName = outcomeDocInfo.FileInfo.FullName;
            var originalFileName = outcomeDocInfo.FileInfo.Name;
            var sendingFileFullName = outcomeDocInfo.FileInfo.FullName;

            // Keeps the last archive bytes built so the debug-mode handler can offer to save them;
            // it stays empty when the failure comes before building.
            var edtArchive = Array.Empty<byte>();
            // Set once the service has accepted the document: from then on the file waits for its
            // job under the temporary name and is never set aside to be sent again.
            var isAccepted = false;

            extLog?.Log("Начало отправки в Фотон исходящего " + originalFileName);

            // Preparation time runs from here to just before submission and is reported only when
            // the archive is built without errors.
            var preparingStartingTime = _timeService.GetTimestamp();
            try
            {
                if (!IsFileRequiringProcessing(outcomeDocInfo.FileInfo)) return new DocumentProcessingResult { HasProcessed = false, FileName = originalFileFullName };

                // An empty file fails before any rename, so the failed-file handler receives the
                // same path twice.
                if (outcomeDocInfo.HasEmptyFile())
                {
                    throw new Exception("Невозможно подписать пустой файл");
                }

                // Validation errors are joined with new lines into both the message and the inner
                // InvalidFileNameException.
                var fileNameCheckingErrors = _documentFilesManager.ValidateOutcomeDocumentFileName(originalFileName);
                if (fileNameCheckingErrors.Length > 0)
                {
                    throw new Exception("Невозможно отправить документ: " + string.Join(Environment.NewLine, fileNameCheckingErrors),
                        new InvalidFileNameException(string.Join(Environment.NewLine, fileNameCheckingErrors)));
                }

                // The package is built from the original file info before the rename.
                var packageEd = _packageEdFactory.GetPackageEd(outcomeDocInfo, options.SenderAltCode, options.SenderCertificate);

                // Clears the read-only flag before the rename.
                outcomeDocInfo.FileInfo.IsReadOnly = false;
                sendingFileFullName = _documentFilesManager.RenameFileToTmp(outcomeDocInfo.FileInfo.FullName);

                if (_extendedLogSettings.IsEnabled)
                    _logger.WriteInfo("Исходящий взят в обработку: '" + originalFileFullName + "' -> '" + sendingFileFullName + "'");

                extLog?.Log("Время формирования исходящего для файла " + originalFileName + " в Фотон");
                // An empty result from the rename means the file could not be taken; it is
                // journaled and returned as not processed, without throwing.
                if (string.IsNullOrEmpty(sendingFileFullName))
                {
                    processingJournal.AddJournalRow(
                        LogTypes.Error,
                        DirectionTypes.OUTCOME,
                        nodeName: outcomeDocInfo.ClientInteraction?.OrganizationInfo.Name,
                        userName: outcomeDocInfo.ClientInteraction.GetRecipientsNames(),
                        fileName: outcomeDocInfo.FileInfo.Name,
                        logRecDetail: "Ошибка доступа к файлу '" + outcomeDocInfo.FileInfo.Name,
                        addToDocJournal: true);

                    return new DocumentProcessingResult { HasProcessed = false, FileName = originalFileFullName };
                }

                // The archive is built from the content of the file under its temporary name.
                var edtArchiveBuildingResult = _edtArchiveBuilder.Build(outcomeDocInfo, _documentFilesManager.GetFileContent(sendingFileFullName), packageEd, options, extLog);
                // Stored before the error check so that a partial result is still available to the
                // debug-mode save.
                edtArchive = edtArchiveBuildingResult.LastSuccessfulFileProcessingResult;
                if (edtArchiveBuildingResult.HasErrors)
                {
                    throw new Exception("Ошибка при построении edt-архива: " + edtArchiveBuildingResult.ErrorMessage);
                }

                // The archive entity takes the original file name and the current local time.
                var edtArchiveEntity = EdtArchive.Create(originalFileName, edtArchiveBuildingResult.LastSuccessfulFileProcessingResult, _timeService.GetLocalNow());

                _preparingTelemetryCollector.Report(_timeService.GetTimestamp() - preparingStartingTime);

                // An Error status throws before isAccepted is set, so the file is set aside like
                // any other failure before acceptance.
                var documentJob = await _photonService.CreateDocumentJob(edtArchiveEntity);
                if (documentJob.Status == DocumentJobStatus.Error)
                {
                    throw new Exception(documentJob.Error);
                }
                isAccepted = true;

                if (_extendedLogSettings.IsEnabled)
                    _logger.WriteInfo($"Документ принят {ExternalSystem.Name}: '{sendingFileFullName}', JobId={documentJob.Id}, DocumentId={documentJob.DocumentId}");


                // Either a subfolder path under the sent folder or an empty string.
                var sentFileDirectory = CalculateSentFileDirectory(outcomeDocInfo, sendingFileFullName);

                // The file is not moved here. DocumentJobProcessor moves it from
                // SendingFileFullName to SentFileFullName once the job leaves Pending. The first
                // status check waits for the configured delay. The job is stored before the
                // archive copy, so a failing copy does not lose it.
                await _documentJobsService.AddJobToDbAsync(new DocumentJobInfo
                {
                    DocumentJobId = documentJob.Id,
                    SentFileFullName = CalculateSentFileFullName(outcomeDocInfo.ClientInteraction, sentFileDirectory, originalFileName),
                    SendingFileFullName = sendingFileFullName,
                    Client = outcomeDocInfo.ClientInteraction.OrganizationInfo.Name,
                    Users = outcomeDocInfo.ClientInteraction.GetRecipientsNames(),
                    NextJobStatusRequestDateTime = DateTime.UtcNow.AddSeconds(AppSettingsHelper.GetDocumentJobDelaySeconds())
                });
                // An exception here comes after acceptance, so neither handler sets the file
                // aside; the generic handler returns HasProcessed true.
                SaveEdtArchive(outcomeDocInfo, sentFileDirectory, edtArchiveEntity);

                if (_extendedLogSettings.IsEnabled)
                    _logger.WriteInfo($"Задание {documentJob.Id} сохранено в БД для '{sendingFileFullName}'");

                // Marks the document as being sent, with the service document id as docNum;
                // DocumentJobProcessor writes the later row once the job leaves Pending.
                processingJournal.AddJournalRowDocInfo(LogTypes.Info, DirectionTypes.OUTCOME, null, documentJob.DocumentId?.ToString(), outcomeDocInfo.ClientInteraction.OrganizationInfo.Name,
                    outcomeDocInfo.ClientInteraction.GetRecipientsNames(), outcomeDocInfo.FileInfo.Name, "Идет отправка файла в " + ExternalSystem.Name, addToDocJournal: true);
            }
            catch (IOException e)
            {
                // The message carries the file path, the exception message and its stack trace for
                // both the log and the journal.
                var errorMessage = "Ошибка при работе с файлом " + outcomeDocInfo.FileInfo.FullName + "\n\nMessage:\n" + e.Message + "\n\nStackTrace:\n" + e.StackTrace;
                _logger.WriteException(errorMessage, e);
                processingJournal.AddJournalRowDocInfo(
                    LogTypes.Error,
                    DirectionTypes.OUTCOME,
                    nodeName: outcomeDocInfo.ClientInteraction?.OrganizationInfo.Name,
                    userName: outcomeDocInfo.ClientInteraction.GetRecipientsNames(),
                    fileName: outcomeDocInfo.FileInfo.Name,
                    logRecDetail: errorMessage,
                    addToDocJournal: true);

                // A file already taken under its temporary name is set aside like any failed one.
                if (!isAccepted && sendingFileFullName != originalFileFullName)
                    _documentFilesManager.SaveFailedOutcomeDocument(outcomeDocInfo.FileInfo.FullName, sendingFileFullName, e);
            }
            catch (Exception exception)
            {
                // Same message layout as the IOException handler, for any other failure.
                var errorMessage = "Ошибка отправки файла " + outcomeDocInfo.FileInfo.FullName + "\n\nMessage:\n" + exception.Message + "\n\nStackTrace:\n" + exception.StackTrace;
                _logger.WriteException(errorMessage, exception);
                processingJournal.AddJournalRowDocInfo(
                    LogTypes.Error,
                    DirectionTypes.OUTCOME,
                    nodeName: outcomeDocInfo.ClientInteraction?.OrganizationInfo.Name,
                    userName: outcomeDocInfo.ClientInteraction.GetRecipientsNames(),
                    fileName: outcomeDocInfo.FileInfo.Name,
                    logRecDetail: errorMessage,
                    addToDocJournal: true);

                // A document the service accepted is not sent again: its file stays for its job.
                if (isAccepted)
                    return new DocumentProcessingResult { HasProcessed = true, FileName = originalFileFullName };

                // Moves the file aside for reprocessing with the exception and returns its new
                // path, which only the extended log shows.
                var erroredFileFullName = _documentFilesManager.SaveFailedOutcomeDocument(outcomeDocInfo.FileInfo.FullName, sendingFileFullName, exception);
                if (_extendedLogSettings.IsEnabled)
                    _logger.WriteInfo("Исходящий отложен для переобработки: '" + sendingFileFullName + "' -> '" + erroredFileFullName + "'");

                // Only in debug mode, and only when archive bytes exist, is the user offered to
                // keep the unsent archive; any value other than true skips the offer.
                if (options.IsRunningInDebugMode == true && edtArchive.Length > 0)
                {
                    var isEdtShouldBeSaved = _errorNotifier.OfferUnsentPackageSaving();
                    if (isEdtShouldBeSaved) _documentFilesManager.SaveOutcomeDocumentErroredEdtArchive(originalFileFullName, edtArchive);
                }
            }

            // Reached after a successful submission or after an IOException.
            return new DocumentProcessingResult { HasProcessed = true, FileName = originalFileFullName };
        }

        /// <summary>
        /// Writes the archive only when NotSaveSendEdp is false: it creates the directoryName
        /// subfolders under DirSentSign and writes EdtZip there under EdtName.
        /// </summary>
        private void SaveEdtArchive(OutcomeDocumentInfo outcomeDocInfo, string directoryName, EdtArchive edtArchiveEntity)
        {
            if (outcomeDocInfo.ClientInteraction.NotSaveSendEdp == false)
            {
                var edtDirFullName = _documentFilesManager.CreateMissedSubdirectories(outcomeDocInfo.ClientInteraction.DirSentSign, directoryName);

                _documentFilesManager.WriteFile(Path.Combine(edtDirFullName, edtArchiveEntity.EdtName), edtArchiveEntity.EdtZip);
            }
        }

        /// <summary>
        /// Joins DirSent, the optional subfolder and the original name; for example, DirSent
        /// D:\sent with an empty subfolder gives D:\sent\a.xml before it is passed to
        /// GenerateFileFullName.
        /// </summary>
        private string CalculateSentFileFullName(ISed2ClientInteractionEntity clientInteraction, string directoryName, string originalFileName)
        {
            var fileFullName = string.IsNullOrEmpty(directoryName)
                ? Path.Combine(clientInteraction.DirSent, originalFileName)
                : Path.Combine(clientInteraction.DirSent, directoryName, originalFileName);

            return _documentFilesManager.GenerateFileFullName(fileFullName);
        }

        /// <summary>
        /// Returns an empty string unless SaveOutTimeDir is set; the interaction type is found from
        /// the folder of the temporary file, not from the original path.
        /// </summary>
        private string CalculateSentFileDirectory(OutcomeDocumentInfo outcomeDocInfo, string sendingFileFullName)
        {
            var clientInteraction = outcomeDocInfo.ClientInteraction;
            var directoryToSave = string.Empty;

            if (clientInteraction.SaveOutTimeDir)
            {
                var clientInteractionType = clientInteraction.CalculateClientInteractionType(Path.GetDirectoryName(sendingFileFullName));

                if (clientInteractionType == ClientInteractionType.ReadyToRevise)
                {
                    // The trailing separator makes the date become a subfolder of this folder.
                    directoryToSave = "Отосланые на ежемесячную отчетность" + Path.DirectorySeparatorChar;
                }
                else if (clientInteractionType == ClientInteractionType.ReadyToDailyRevise)
                {
                    directoryToSave = "Отосланые на ежедневную сверку" + Path.DirectorySeparatorChar;
                }

                // The date is appended as yyyy.MM.dd; for types other than the two above it is the
                // only folder level under DirSent.
                directoryToSave += _timeService.GetLocalNow().ToString("yyyy.MM.dd");
            }

            return directoryToSave;
        }
    }
}
