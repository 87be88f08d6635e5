/*
 * Checks the status of one stored send job with the service and settles its outgoing file. A
 * pending job is returned flagged for another check. An errored job is journaled and its temporary
 * file is moved aside for another attempt. Any other status moves the file to its sent path and
 * journals the send. A failed fetch or a missing job throws instead of returning a result, so the
 * caller decides what happens next. Extended info lines are written only when the extended log
 * setting is on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Services;
using Pelsalio;
using Photon.Api.Shared.v2._0.Definitions;
using Photon.Api.Shared.v2._0.Dtos.Documents;

namespace CryptoPortal.Logic.DocumentJobsProcessing
{
    public sealed class DocumentJobProcessor
    {
        private readonly IPhotonService _photonService;
        private readonly IDocumentFilesManager _documentFilesManager;
        private readonly ILogger _logger;
        private readonly IExtendedLogSettings _extendedLogSettings;

        public DocumentJobProcessor(IPhotonService photonService, IDocumentFilesManager documentFilesManager, ILogger logger, IExtendedLogSettings extendedLogSettings)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _documentFilesManager = documentFilesManager ?? throw new ArgumentNullException(nameof(documentFilesManager));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _extendedLogSettings = extendedLogSettings ?? throw new ArgumentNullException(nameof(extendedLogSettings));
        }

        /// <summary>
        /// Returns IsReprocessingRequired true only for Pending; Error and every other status
        /// return false, so the job is not checked again.
        /// </summary>
        public async Task<DocumentJobProcessingResult> ProcessAsync(IProcessingJournal processingJournal, DocumentJobInfo docJobInfo)
        {
            DocumentJobDto documentJob;
            try
            {
                documentJob = await _photonService.GetDocumentJob(docJobInfo.DocumentJobId);
            }
            catch (Exception exception)
            {
                // Any fetch failure is rethrown wrapped with the job id, and no result is
                // produced.
                throw new Exception($"Произошла ошибка получения статуса отправки документа {docJobInfo.DocumentJobId} из Фотон. Будет выполнен повторный запрос.", exception);
            }

            if (documentJob == null)
            {
                // A job the service does not return also throws, naming the job id and the
                // temporary file.
                throw new Exception($"В Фотон не найдено задание (JobId = '{docJobInfo.DocumentJobId}') на отправку документа '{docJobInfo.SendingFileFullName}'");
            }

            switch (documentJob.Status)
            {
                case DocumentJobStatus.Pending:
                    return new DocumentJobProcessingResult(docJobInfo, true);
                case DocumentJobStatus.Error:
                    processingJournal.AddJournalRowDocInfo(LogTypes.Error, DirectionTypes.OUTCOME,
                        nodeName: docJobInfo.Client,
                        userName: docJobInfo.Users,
                        fileName: Path.GetFileName(docJobInfo.SentFileFullName),
                        logRecDetail: "Ошибка отправки файла " + Path.GetFileName(docJobInfo.SentFileFullName) + "\n\nMessage:\n" + documentJob.Error,
                        addToDocJournal: true);
                    // The service error text goes to the extended log as well as into the journal
                    // row above.
                    if (_extendedLogSettings.IsEnabled)
                        _logger.WriteInfo($"{ExternalSystem.Name} вернул ошибку по заданию {docJobInfo.DocumentJobId} '{docJobInfo.SendingFileFullName}': {documentJob.Error}");
                    // SaveErrorFile catches its own failures, so an errored job still returns a
                    // result even when the file cannot be moved.
                    SaveErrorFile(docJobInfo.SendingFileFullName);
                    return new DocumentJobProcessingResult(docJobInfo, false);
                // Every status other than Pending and Error is treated as a completed send.
                default:
                    FileInfo sentFile = null;
                    try
                    {
                        // Moves the file from its temporary sending path to the planned sent path
                        // and returns the file actually written.
                        sentFile = _documentFilesManager.SaveOutcomeDocument(docJobInfo.SendingFileFullName, docJobInfo.SentFileFullName);

                        if (_extendedLogSettings.IsEnabled)
                            _logger.WriteInfo("Исходящий перемещен в отосланные: '" + docJobInfo.SendingFileFullName + "' -> '" + sentFile.FullName + "'");
                    }
                    catch (Exception exception)
                    {
                        // A failed move is only logged and journaled as Attention, because the
                        // document itself was already sent; the Info row below is still written.
                        _logger.WriteException(Path.GetFileName(docJobInfo.SentFileFullName), exception);
                        processingJournal.AddJournalRow(LogTypes.Attention, DirectionTypes.OUTCOME, null, documentJob.Id.ToString(), docJobInfo.Client,
                                        docJobInfo.Users, Path.GetFileName(docJobInfo.SentFileFullName),
                                        logRecDetail: "После успешной отправки документа в ФОТОН, произошла ошибка перемещения отправленного документа в папку 'Отосланные': " + exception,
                                        addToDocJournal: false);
                    }

                    // When the move failed, sentFile is null, so the row uses the planned sent
                    // name; the job id goes in as docId and the service document id as docNum.
                    processingJournal.AddJournalRowDocInfo(LogTypes.Info, DirectionTypes.OUTCOME, documentJob.Id.ToString(), documentJob.DocumentId?.ToString(), docJobInfo.Client,
                        docJobInfo.Users, sentFile?.Name ?? Path.GetFileName(docJobInfo.SentFileFullName), "Файл отправлен в " + ExternalSystem.Name, null, true);

                    return new DocumentJobProcessingResult(docJobInfo, false);
            }
        }

        /// <summary>
        /// Rebuilds the original name by dropping the last extension of the temporary path: for
        /// example, a path ending in a.xml.tmp gives a.xml in the same folder.
        /// </summary>
        private void SaveErrorFile(string tmpFileFullName)
        {
            var directoryPart = Path.GetDirectoryName(tmpFileFullName);
            var fileNamePart = Path.GetFileNameWithoutExtension(tmpFileFullName);
            var sendingFileFullName = Path.Combine(directoryPart, fileNamePart);

            try
            {
                // No exception is passed for an errored job; a failure while setting the file
                // aside is only logged.
                var erroredFileFullName = _documentFilesManager.SaveFailedOutcomeDocument(sendingFileFullName, tmpFileFullName, null);
                if (_extendedLogSettings.IsEnabled)
                    _logger.WriteInfo("Исходящий отложен для переобработки: '" + tmpFileFullName + "' -> '" + erroredFileFullName + "'");
            }
            catch (Exception exception)
            {
                _logger.WriteException(exception);
            }
        }
    }
}
