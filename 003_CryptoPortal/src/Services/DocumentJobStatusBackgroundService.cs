/*
 * Runs one background loop that asks IDocumentJobsService to handle a due job, repeating at once
 * while jobs are found and sleeping between polls when there are none. StartJobsProcessing and
 * StopJobsProcessing share _lock; IsBusy reports whether a job call is in progress.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Extensions;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Helpers;

namespace CryptoPortal.Services
{
    /// <summary>
    /// Фоновый опрос заданий на отправку: обрабатывает наступившие задания одно за другим, а когда их нет,
    /// ждёт GettingDocumentJobDelaySeconds.
    /// </summary>
    public sealed class DocumentJobStatusBackgroundService : IDocumentJobStatusBackgroundService
    {
        private readonly IDocumentJobsService _documentJobsService;
        private readonly object _lock = new object();
        private CancellationTokenSource _cts;
        private Task _processingTask;
        private volatile bool _isBusy;

        public DocumentJobStatusBackgroundService(IDocumentJobsService documentJobsService)
        {
            _documentJobsService = documentJobsService ?? throw new ArgumentNullException(nameof(documentJobsService));
        }

        public void StartJobsProcessing(IProcessingJournal processingJournal)
        {
            // Read once per start, so a changed delay setting applies only after the loop is
            // restarted.
            var delaySeconds = AppSettingsHelper.GetDocumentJobDelaySeconds();
            lock (_lock)
            {
                // While a previous loop is still running a second start does nothing; once it has
                // completed, a new token source and loop replace it.
                if (_processingTask != null && !_processingTask.IsCompleted)
                    return;

                _cts = new CancellationTokenSource();
                var cancellationToken = _cts.Token;
                _processingTask = Task.Run(() => ProcessJobsAsync(processingJournal, delaySeconds, cancellationToken));
            }
        }

        public void StopJobsProcessing()
        {
            lock (_lock)
            {
                // Cancellation ends the wait between polls at once but does not interrupt a job
                // call already running; the loop exits at its next check.
                _cts?.Cancel();
            }
        }

        public bool IsBusy()
        {
            return _isBusy;
        }

        private async Task ProcessJobsAsync(IProcessingJournal processingJournal, int delaySeconds, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // Stays NoJobs when the call throws, so an error is followed by the normal wait
                // instead of an immediate retry.
                var status = FindAndProcessJobStatus.NoJobs;
                _isBusy = true;
                try
                {
                    status = await _documentJobsService.FindAndProcessDocumentJob(processingJournal, delaySeconds);
                }
                catch (Exception ex)
                {
                    processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.OUTCOME,
                        logRecDetail: "Ошибка обработки заданий на отправку документов: " + ex.GetFullMessage());
                }
                finally
                {
                    // True only during the job call, not during the wait; volatile lets other
                    // threads read it without locking.
                    _isBusy = false;
                }

                if (status == FindAndProcessJobStatus.NoJobs)
                {
                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(delaySeconds), cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            }
        }
    }
}
