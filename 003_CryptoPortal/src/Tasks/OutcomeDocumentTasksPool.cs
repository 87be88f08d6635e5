/*
 * Handles each queued outgoing document in a pool worker. It builds processing options from global
 * configuration, the sender code and the signing certificate, then hands the item to the document
 * processor. When the processor reports the item as processed, it reports the elapsed time to
 * telemetry. Pool messages are written to the processing journal under a fixed category label.
 */
using System;
using System.Threading.Tasks;
using CryptoPortal.Helpers;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Helpers;
using CryptoPortal.Logic.Metrics;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Services;
using CryptoPortal.Tasks;

namespace CryptoPortal.Tasks
{
    public sealed class OutcomeDocumentTasksPool : TasksPool<OutcomeDocumentInfo>
    {
        private readonly OutcomeDocumentProcessor _outcomeDocumentProcessor;
        private readonly ITimeService _timeService;
        private readonly IFileSendingOperationTelemetryCollector _telemetryCollector;

        public OutcomeDocumentTasksPool(
            OutcomeDocumentProcessor outcomeDocumentProcessor,
            ITimeService timeService,
            IFileSendingOperationTelemetryCollector telemetryCollector)
        {
            // Null dependencies are rejected here, so WorkAsync never has to check them.
            this._outcomeDocumentProcessor = outcomeDocumentProcessor ?? throw new ArgumentNullException(nameof(outcomeDocumentProcessor));
            this._timeService = timeService ?? throw new ArgumentNullException(nameof(timeService));
            this._telemetryCollector = telemetryCollector ?? throw new ArgumentNullException(nameof(telemetryCollector));
        }

        protected override void ShowInfoMessage(
            IProcessingJournal processingJournal,
            string message,
            LogTypes type = LogTypes.Message)
        {
            processingJournal.AddJournalRow(
                type,
                "Исходящий",
                logRecDetail: message);
        }

        protected override async Task WorkAsync(IProcessingJournal processingJournal, OutcomeDocumentInfo element)
        {
            // A new extended logger is created for each item, and only when enabled in config;
            // otherwise it stays null and the later null-conditional write is skipped.
            var extLog = Global.Config.EnableExtendedLog ? new ExtendedTimedLogger() : null;
            // Taken before the processor call, so the reported duration covers the whole
            // ProcessAsync run.
            var processingStartTimestamp = _timeService.GetTimestamp();
            var processingResult = await _outcomeDocumentProcessor.ProcessAsync(
                processingJournal,
                extLog,
                new OutcomeDocumentProcessingOptions
                {
                    IsRunningInDebugMode = Global.Config.DebugMode,
                    SenderAltCode = Global.LkUserAltCode,
                    SenderCertificate = Global.X509Certificate,
                    UseOcsp = Global.Config.UseOcsp,
                    TsaAddress = Global.Config.TsaAddress,
                    CompressionRatio = Global.Config.CompressionRatio,
                    MaxDocumentFileSizeMb = AppSettingsHelper.GetMaxDocumentFileSizeMb()
                },
                element);
            // Items the processor did not handle add no duration sample and no extended log entry.
            if (processingResult.HasProcessed)
            {
                // Both timestamps come from the same time service, so the difference is in that
                // service's units.
                _telemetryCollector.Report(_timeService.GetTimestamp() - processingStartTimestamp);
                extLog?.WriteToFile($"{processingResult.FileName}:{Environment.NewLine}", Environment.NewLine);
            }
        }
    }
}
