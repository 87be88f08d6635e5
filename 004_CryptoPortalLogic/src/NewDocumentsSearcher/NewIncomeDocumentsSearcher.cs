/*
 * Reads unread incoming documents from the Photon service in batches and queues each one into the
 * income task pool, together with the organization or sender user it belongs to. The pool manager
 * is started first and finished in a finally block, so Finish runs even when a request throws. Ids
 * already queued in this search are skipped when they reappear. The loop ends when the service has
 * no more documents or a batch brings no new id. Sender user codes and folder check results are
 * cached for the whole search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using Photon.Api.Shared.v2._0.Dtos.Documents;

namespace CryptoPortal.Logic.NewDocumentsSearcher
{
    /// <summary>
    /// Читает непрочитанные входящие документы пачками и ставит каждый в очередь входящих вместе с участником ЭДО,
    /// к которому он относится.
    /// </summary>
    public sealed class NewIncomeDocumentsSearcher : INewDocumentsSearcher
    {
        private readonly IPhotonService _photonService;
        private readonly ITasksPool<IncomeDocumentInfo> _tasksPool;

        public NewIncomeDocumentsSearcher(IPhotonService photonService, ITasksPool<IncomeDocumentInfo> tasksPool)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _tasksPool = tasksPool ?? throw new ArgumentNullException(nameof(tasksPool));
        }

        public async Task Search(int poolSize, ITaskPoolManager tasksPoolManager, IProcessingJournal processingJournal, NewDocumentsSearcherOptions options, CancellationToken cancellationToken)
        {
            tasksPoolManager.Start(poolSize, processingJournal, cancellationToken);

            // Materialized once, because the same list goes to every batch request and every code
            // lookup.
            var organizations = options.Sed2Organizations.ToList();
            // Пока документ обрабатывается, он остается непрочитанным и приходит в следующей пачке снова.
            var queuedDocumentIds = new HashSet<Guid>();
            // A false result is cached too, so an interaction whose folders fail the check is
            // checked only once and its later documents are dropped.
            var checkedFolders = new Dictionary<ISed2ClientInteractionEntity, bool>();
            var userCodes = new Dictionary<string, string>();
            try
            {
                DocumentRecordsBatch batch;
                var hasNewDocuments = true;
                do
                {
                    if (cancellationToken.IsCancellationRequested) break;
                    batch = await _photonService.GetUnreadDocumentsBatch(organizations);
                    // This is set again only for an id not seen before. If a batch of 50 holds
                    // only queued ids while HasMoreDocuments stays true, the loop still ends
                    // instead of fetching the same documents again.
                    hasNewDocuments = false;

                    foreach (var documentRecord in batch.DocumentRecords)
                    {
                        if (cancellationToken.IsCancellationRequested) break;
                        // The id is recorded even when the document is dropped below, so a missing
                        // participant is journaled once per search.
                        if (!queuedDocumentIds.Add(documentRecord.Id)) continue;
                        hasNewDocuments = true;

                        var clientInteraction = await FindClientInteraction(organizations, documentRecord, userCodes);
                        if (clientInteraction == null)
                        {
                            processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.INCOME, docNum: documentRecord.Id.ToString(),
                                logRecDetail: $"Не найден участник ЭДО с кодом {documentRecord.SenderClientCode} для документа {documentRecord.Id}");
                            continue;
                        }

                        if (!checkedFolders.TryGetValue(clientInteraction, out var canWork))
                        {
                            canWork = clientInteraction.CanWorkWthIncomeFolders(ex => processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.INCOME,
                                nodeName: clientInteraction.OrganizationInfo?.Name, userName: clientInteraction.GetRecipientsNames(), logRecDetail: ex.Message));
                            checkedFolders[clientInteraction] = canWork;
                        }

                        if (canWork)
                            _tasksPool.QueueTask(new IncomeDocumentInfo { DocumentRecord = documentRecord, ClientInteraction = clientInteraction });
                    }
                } while (batch.HasMoreDocuments && hasNewDocuments);
            }
            finally
            {
                tasksPoolManager.Finish();
            }
        }

        /// <summary>
        /// Документ относится к организации отправителя, а если у пользователя-отправителя свои настройки - к нему.
        /// SenderUserId - id пользователя: его код (альт-код) берется с сервера, один раз на id за поиск.
        /// </summary>
        private async Task<ISed2ClientInteractionEntity> FindClientInteraction(IEnumerable<Sed2Organization> organizations, DocumentRecordDto documentRecord,
            IDictionary<string, string> userCodes)
        {
            var organization = organizations.FirstOrDefault(x => string.Equals(x.Code, documentRecord.SenderClientCode, StringComparison.InvariantCultureIgnoreCase));
            // No matching code gives null, and an organization without specific users is returned
            // with no server call.
            if (organization == null || organization.SpecificUsers.Count == 0) return organization;

            // The server is asked once per SenderUserId, and an exception from GetUserDto leaves
            // Search through its finally block.
            if (!userCodes.TryGetValue(documentRecord.SenderUserId, out var userCode))
                userCodes[documentRecord.SenderUserId] = userCode = (await _photonService.GetUserDto(documentRecord.SenderUserId)).Code;

            // Example: a sender user whose code is "u7" gets the specific user coded "U7"; with no
            // such user, the organization is used.
            return (ISed2ClientInteractionEntity)organization.SpecificUsers.FirstOrDefault(x => string.Equals(x.Code, userCode, StringComparison.InvariantCultureIgnoreCase))
                ?? organization;
        }
    }
}
