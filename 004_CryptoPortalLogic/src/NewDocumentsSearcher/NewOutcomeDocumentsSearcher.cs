/*
 * Queues every file found in the sending folders of each client interaction entity that each
 * configured organization lists, as outcome tasks. The pool manager is started before the walk and
 * finished after it, and the work runs synchronously, so the returned task is already complete.
 * Failures are journaled per entity. A failed folder check skips that entity, and an exception
 * while listing or queueing its files is caught so the walk goes on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Logic.Services;

namespace CryptoPortal.Logic.NewDocumentsSearcher
{
    /// <summary>
    /// Ставит в очередь исходящих файлы из папок отправки каждой организации и её пользователей с собственными настройками.
    /// </summary>
    public sealed class NewOutcomeDocumentsSearcher : INewDocumentsSearcher
    {
        private readonly ITasksPool<OutcomeDocumentInfo> _tasksPool;
        private readonly IDocumentFilesManager _documentFilesManager;

        public NewOutcomeDocumentsSearcher(ITasksPool<OutcomeDocumentInfo> tasksPool, IDocumentFilesManager documentFilesManager)
        {
            _tasksPool = tasksPool ?? throw new ArgumentNullException(nameof(tasksPool));
            _documentFilesManager = documentFilesManager ?? throw new ArgumentNullException(nameof(documentFilesManager));
        }

        public Task Search(int poolSize, ITaskPoolManager tasksPoolManager, IProcessingJournal processingJournal, NewDocumentsSearcherOptions options, CancellationToken cancellationToken)
        {
            tasksPoolManager.Start(poolSize, processingJournal, cancellationToken);

            // A cancellation break only leaves the inner loop. Each later organization then breaks
            // at once, and Finish is still reached.
            foreach (var organization in options.Sed2Organizations)
            {
                foreach (var clientInteraction in organization.GetAllClientInteractionEntitiesInCompany())
                {
                    // После отмены ничего не ставится в очередь: иначе Finish пула не дождется её разбора.
                    if (cancellationToken.IsCancellationRequested) break;

                    if (!clientInteraction.CanWorkWithOutcomeFolders(ex => AddErrorRow(processingJournal, clientInteraction, ex)))
                        continue;

                    try
                    {
                        // Files queued before an exception in this block stay queued; only the
                        // rest of this entity's files are abandoned.
                        _documentFilesManager.GettingFilesForSending(clientInteraction, out var fileInfos);
                        foreach (var fileInfo in fileInfos)
                        {
                            if (cancellationToken.IsCancellationRequested) break;
                            _tasksPool.QueueTask(new OutcomeDocumentInfo { FileInfo = fileInfo, ClientInteraction = clientInteraction });
                        }
                    }
                    catch (Exception ex)
                    {
                        AddErrorRow(processingJournal, clientInteraction, ex);
                    }
                }
            }

            tasksPoolManager.Finish();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shared by the folder check callback and the catch block. Only the exception message is
        /// journaled, along with the organization name and the recipient names.
        /// </summary>
        private static void AddErrorRow(IProcessingJournal processingJournal, ISed2ClientInteractionEntity clientInteraction, Exception ex)
        {
            processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.OUTCOME,
                nodeName: clientInteraction.OrganizationInfo?.Name,
                userName: clientInteraction.GetRecipientsNames(),
                logRecDetail: ex.Message);
        }
    }
}
