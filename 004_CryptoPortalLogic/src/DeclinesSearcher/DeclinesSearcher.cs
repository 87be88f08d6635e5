/*
 * Polls the service for decline statuses on a one-shot timer. Each run pages through the declines
 * after the last stored position, writes each one into the processing journal and saves the new
 * position. StartSearcher must be called first, because it sets the journal that every run writes
 * to and starts the timer. Each run restarts the timer in its finally block, so one run ends
 * before the next is scheduled. After the first successful run the position is kept in memory, and
 * it is also written to app settings for later starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Helpers;
using Photon.Api.Shared.v2._0.Dtos.Declines;

namespace CryptoPortal.Logic.DeclinesSearcher
{
    public class DeclinesSearcher : IDeclinesSearcher
    {
        private readonly IPhotonService _photonService;
        /// <summary>
        /// The timer fires once per Start because AutoReset is false; the interval is read from
        /// settings in minutes, so 5 gives 300000 ms.
        /// </summary>
        private readonly System.Timers.Timer _intervalTimer;

        /// <summary>
        /// Null until StartSearcher runs; the timer is not started before then, so no run can reach
        /// a null journal.
        /// </summary>
        private IProcessingJournal _processingJournal;
        // Позиция последнего полученного отказа: Mono не перечитывает сохраненный app.config
        private DeclineDto _lastReceivedDecline;

        /// <summary>
        /// Throws on a null service; the timer interval is read from settings only once, here.
        /// </summary>
        public DeclinesSearcher(IPhotonService photonService)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _intervalTimer = new System.Timers.Timer()
            {
                AutoReset = false,
                Interval = TimeSpan.FromMinutes(AppSettingsHelper.GetDeclinesRequestsIntervalMinutes()).TotalMilliseconds,
            };
            // The async handler relies on ProcessDeclines catching its own exceptions, because
            // nothing awaits the lambda.
            _intervalTimer.Elapsed += async (sender, e) => await ProcessDeclines();
        }

        public void StartSearcher(IProcessingJournal processingJournal)
        {
            _processingJournal = processingJournal;
            _intervalTimer.Start();
        }

        private async Task ProcessDeclines()
        {
            var totalDeclines = new List<DeclineDto>();
            try
            {
                // The first run starts from the id and timestamp stored in settings; later runs
                // reuse the in-memory position.
                var lastDecline = _lastReceivedDecline ?? new DeclineDto
                {
                    Id = AppSettingsHelper.GetLastReceivedDeclineId(),
                    CreatedAt = AppSettingsHelper.GetLastReceivedDeclineDateTime()
                };
                // A stored timestamp later than now is moved back to 30 days before the current
                // UTC time.
                if (lastDecline.CreatedAt > DateTime.UtcNow)
                    lastDecline.CreatedAt = DateTime.UtcNow.AddDays(-30);

                DeclineDto[] responseDeclines;
                do
                {
                    // Pages of up to 100 are requested from the current position; a page of
                    // exactly 100 causes one more request, and an empty or null reply ends the
                    // loop.
                    responseDeclines = await _photonService.DeclinesList(lastDecline.CreatedAt, lastDecline.Id, pageSize: 100);
                    if (responseDeclines == null || responseDeclines.Length == 0)
                    {
                        break;
                    }

                    totalDeclines.AddRange(responseDeclines);
                    // The last decline received becomes the position for the next page; for
                    // example, 230 declines arrive as 100, 100 and 30, and the loop stops after
                    // the 30.
                    lastDecline = totalDeclines.Last();
                } while (responseDeclines.Length >= 100);

                if (totalDeclines.Any())
                {
                    AddJournalRow(LogTypes.Info, $"Получено {totalDeclines.Count} отказных статусов",
                        null, false);

                    foreach (var decline in totalDeclines)
                    {
                        var msg = $"Принят отказной статус по документу";
                        if (!string.IsNullOrWhiteSpace(decline.Reason))
                            msg += $": {decline.Reason}";
                        // Each decline becomes an Error row with its document id and file name,
                        // and is also added to the document journal.
                        AddJournalRow(LogTypes.Error, msg, decline.DocumentId.ToString(), true, decline.Document?.FileName);
                    }

                    // The position is saved only after all rows are written, so an exception
                    // earlier leaves it unchanged and the same declines are requested on the next
                    // run.
                    AppSettingsHelper.UpdateDeclineInfo(lastDecline);
                    _lastReceivedDecline = lastDecline;
                }
            }
            catch (Exception exception)
            {
                // The failure is journaled and not rethrown; the finally block still restarts the
                // timer.
                AddJournalRow(LogTypes.Error,
                    "Ошибка при получении и обработке отказных статусов: " + exception,
                    null, false);
            }
            finally
            {
                _intervalTimer.Start();
            }
        }

        /// <summary>
        /// Every row from the searcher is written with the OUTCOME direction.
        /// </summary>
        private void AddJournalRow(LogTypes logType, string msg, string docId, bool addToDocJournal, string fileName = null)
        {
            _processingJournal.AddJournalRow(logType, DirectionTypes.OUTCOME,
                docId: docId, logRecDetail: msg, addToDocJournal: addToDocJournal, fileName: fileName);
        }
    }
}
