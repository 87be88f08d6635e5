/*
 * Processes one incoming document per work item of the pool: it builds processing options from the
 * global configuration, runs IncomeDocumentProcessor, and for documents actually processed reports
 * the elapsed time to the receiving telemetry collector and flushes the optional extended log.
 * Messages from the pool go to the processing journal under the "Входящий" direction label.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Helpers;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Metrics;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Services;

namespace CryptoPortal.Tasks
{
    public sealed class IncomeDocumentTasksPool : TasksPool<IncomeDocumentInfo>
    {
        private readonly IncomeDocumentProcessor _incomeDocumentProcessor;
        private readonly ITimeService _timeService;
        private readonly IFileConsumingOperationTelemetryCollector _telemetryCollector;

        public IncomeDocumentTasksPool(
            IncomeDocumentProcessor incomeDocumentProcessor,
            ITimeService timeService,
            IFileConsumingOperationTelemetryCollector telemetryCollector)
        {
            this._incomeDocumentProcessor = incomeDocumentProcessor ?? throw new ArgumentNullException(nameof(incomeDocumentProcessor));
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
                "Входящий",
                logRecDetail: message);
        }

        protected override async Task WorkAsync(IProcessingJournal processingJournal, IncomeDocumentInfo element)
        {
            // Extended timing is collected only when EnableExtendedLog is on; otherwise extLog is
            // null and the null-conditional call below skips the write.
            var extLog = Global.Config.EnableExtendedLog ? new ExtendedTimedLogger() : null;
            var processingStartTimestamp = _timeService.GetTimestamp();
            // Options are rebuilt per document. Extensions are split on commas, empty entries
            // dropped and spaces trimmed: " pdf, xml,," becomes ["pdf", "xml"], and a missing
            // setting gives an empty array.
            var processingResult = await _incomeDocumentProcessor.ProcessAsync(
                processingJournal,
                extLog,
                new IncomeDocumentProcessingOptions
                {
                    IsRunningInDebugMode = Global.Config.DebugMode,
                    AllowedPrintFormsFileTypes = (Global.Config.PrintFormsExtensions ?? "")
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim())
                        .ToArray()
                },
                element);
            // Timing and log output cover only documents the processor reports as processed;
            // skipped ones leave no telemetry entry.
            if (processingResult.HasProcessed)
            {
                _telemetryCollector.Report(_timeService.GetTimestamp() - processingStartTimestamp);
                extLog?.WriteToFile($"{processingResult.FileName}:{Environment.NewLine}", Environment.NewLine);
            }
        }
    }
}
