/*
 * Implements IPhotonService over the remote document-exchange API. It lists client organizations
 * with their users, downloads documents as archives, uploads archives as document jobs, produces
 * print forms, marks documents delivered or rejected, and pages through unread incoming documents.
 * Several methods build on ClientsList, which fetches every client and all their users anew on
 * each call. Most failures are rethrown as PhotonServiceExceptions or PrintFormJobExceptions with
 * a message naming the document.
 */
using CryptoPortal.Logic;
using CryptoPortal.Logic.Exceptions;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Helpers;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using Polly;
using Photon.Api.Client.Interfaces.v2._0;
using Photon.Api.Shared.Common;
using Photon.Api.Shared.v2._0.Dtos.Clients;
using Photon.Api.Shared.v2._0.Dtos.Declines;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.PrintForms;
using Photon.Api.Shared.v2._0.Dtos.Users;
using Photon.Api.Client.Exceptions;
using Photon.Api.Shared.v2._0.Definitions;
using System;
using System.Linq;
using System.Threading.Tasks;
using PhotonClientDocumentState = Photon.Api.Shared.Common.DocumentState;
using PhotonClientDocumentFlowDirection = Photon.Api.Shared.Common.DocumentFlowDirection;
using System.Collections.Generic;

namespace CryptoPortal.Photon
{
    public class PhotonService : IPhotonService
    {
        private readonly IClientsClientV2 _clientsClient;
        private readonly IDocumentJobsClientV2 _documentJobsClient;
        private readonly IDocumentsClientV2 _documentsClient;
        private readonly IPrintFormJobsClientV2 _printFormJobsClient;
        private readonly IPrintFormsClientV2 _printFormsClient;
        private readonly IUsersClientV2 _usersClient;
        private readonly IDeclinesClientV2 _declinesClient;

        /// <summary>
        /// All seven sub-clients come from one API client, created here once and kept for the
        /// service's lifetime.
        /// </summary>
        public PhotonService(IPhotonClientV2Factory httpClientFactory)
        {
            var photonClient = httpClientFactory.CreateForAccessToken();
            _clientsClient = photonClient.Clients;
            _usersClient = photonClient.Users;
            _documentsClient = photonClient.Documents;
            _documentJobsClient = photonClient.DocumentJobs;
            _printFormsClient = photonClient.PrintForms;
            _printFormJobsClient = photonClient.PrintFormJobs;
            _declinesClient = photonClient.Declines;
        }

        public async Task<DocumentJobDto> CreateDocumentJob(EdtArchive edtArchive)
        {
            // The archive bytes are sent as a stream, and their full byte count is passed as the
            // length.
            using var edtFileStream = new System.IO.MemoryStream(edtArchive.EdtZip);

            return await _documentJobsClient.CreateAsync(edtArchive.EdtName, edtArchive.EdtZip.Length, edtFileStream);
        }

        public Task<DocumentJobDto> GetDocumentJob(long documentJobId)
            => _documentJobsClient.GetAsync(documentJobId);

        /// <summary>
        /// One list call with the largest page size fetches every client in a single page. Then one
        /// users request per client is started, and all of them are awaited together with WhenAll,
        /// which keeps results in client order. A failure in either step is wrapped, with the
        /// original kept as the inner exception.
        /// </summary>
        public async Task<Client[]> ClientsList()
        {
            try
            {
                var clientsList = await _clientsClient.ListAsync(new ClientsListRequestDto { PageSize = int.MaxValue });
                var clientsResultTasks = clientsList.Data
                    .Select(async (client) =>
                    {
                        var users = await _clientsClient.ListUsersAsync(client.Id, new PagingQuery {PageSize = int.MaxValue});

                        return new Client
                        {
                            Id = client.Id,
                            Code = client.Code,
                            FullName = client.FullName,
                            ShortName = client.ShortName,
                            UsersToSendNotifications = users.Data.ToArray()
                        };
                    })
                    .ToList();

                return await Task.WhenAll(clientsResultTasks);
            }
            catch (Exception ex)
            {
                throw new PhotonServiceExceptions("Ошибка получения списка авторизованных отношений из ФОТОН", ex);
            }
        }

        public async Task<UserDto[]> UsersToSendNotificationsList(string userAltCode)
        {
            var clients = await ClientsList();

            // Users of all clients are flattened into one list before filtering, so the same user
            // under two clients appears twice.
            var result = clients
                .SelectMany(x => x.UsersToSendNotifications)
                .Where(x => x.Code.IsSameCompany(userAltCode))
                .ToArray();

            return result;
        }

        public async Task<Dictionary<string, Sed2OrganizationInfo>> GetAvailableOrganizations()
        {
            var clientsWithUsers = await ClientsList();
            var result = new Dictionary<string, Sed2OrganizationInfo>();
            foreach (var client in clientsWithUsers)
            {
                // Keys are the company alt codes derived from user codes. If two users' codes give
                // the same alt code, the entry keeps the names of the client seen first, and the
                // later user is skipped.
                foreach (var recipient in client.UsersToSendNotifications.Where(recipient => !result.ContainsKey(recipient.Code.ToCompanyAltCode())))
                {
                    result[recipient.Code.ToCompanyAltCode()] =
                        new Sed2OrganizationInfo(
                            recipient.Code.ToCompanyAltCode(),
                            client.FullName.FormatForXml(),
                            client.ShortName.FormatForXml());
                }
            }

            return result;
        }

        public async Task UpdateOrganizationsUsers(IReadOnlyCollection<Sed2Organization> organizations)
        {
            var clientsWithUsers = await ClientsList();
            foreach (var client in clientsWithUsers)
            {
                var companyName = client.FullName.FormatForXml();
                // Matching uses exact equality between the XML-formatted full name and the
                // organization's name. Only the first matching organization is updated, and
                // organizations with no matching client stay as they are.
                var organization = organizations.FirstOrDefault(x => x.OrganizationInfo.Name == companyName);
                if (organization is not null)
                {
                    // The short name is copied as received, without the XML formatting applied to
                    // the full name.
                    organization.ShortName = client.ShortName;
                    organization.OrganizationInfo.ShortName = client.ShortName;
                    organization.AddUsers(client.UsersToSendNotifications.Select(x => new Sed2User { Code = x.Code, Name = x.FullName }));
                }
            }
        }

        public async Task<EdtArchive> GetEdt(Guid documentId)
        {
            try
            {
                // Both requests start before either is awaited, so they run concurrently. After
                // WhenAll, reading .Result only reads tasks that have already completed.
                var edtGettingTask = _documentsClient.GetEdtAsync(documentId);
                var documentGettingTask = _documentsClient.GetAsync(documentId);

                await Task.WhenAll(edtGettingTask, documentGettingTask);
                var result = edtGettingTask.Result;
                var edtStream = result.Stream;
                var edtStreamLength = result.Size;
                var documentResult = documentGettingTask.Result;

                // A null document or a zero-length archive is reported as a missing document.
                if (documentResult is null || edtStreamLength == 0)
                {
                    throw new PhotonServiceExceptions($"Ошибка получения документа из ФОТОН: отсутствует документ с id {documentId}");
                }

                var edtFile = new EdtArchive
                {
                    EdtZip = edtStream.MapToByteArray(edtStreamLength),
                    EdtName = documentResult.FileName
                };

                return edtFile;
            }
            catch (PhotonServiceExceptions)
            {
                // This service's own exception is rethrown unchanged so the catch below doesn't
                // wrap it a second time.
                throw;
            }
            catch (Exception ex)
            {
                throw new PhotonServiceExceptions($"Ошибка получения документа {documentId} из ФОТОН.", ex);
            }
        }

        public async Task<FileStreamModel> CreatePrintForm(Guid documentId)
        {
            // An already generated, non-empty print form is returned at once without starting a
            // job. Its file name has double quotes stripped, as at the end of this method.
            var printForm = await _printFormsClient.GetAsync(documentId);
            if (printForm != null && printForm.Value.Item1.Length > 0)
            {
                return new FileStreamModel
                {
                    Stream = printForm.Value.Item1,
                    FileName = printForm.Value.Item2.Replace("\"", string.Empty)
                };
            }

            var printFormJobId = await CreatePrintFormJob(documentId);

            // Polls while the job stays InProgress, at most MaxInProgressSequentialJobsResponsesCount
            // more times. The delay between polls is re-read from settings on each wait.
            var retryPolicy = Policy
                .HandleResult<PrintFormJobDto>(x => x is null)
                .WaitAndRetryAsync(AppSettingsHelper.GetMaxInProgressSequentialJobsResponsesCount(), x =>
                    TimeSpan.FromSeconds(AppSettingsHelper.GetPrintFormJobDelaySeconds()));

            // The delegate maps an InProgress job to null so the policy retries, and the first
            // attempt runs without delay. Once retries run out, Polly returns the last result, so
            // a job still in progress arrives here as null.
            var printFormJob = await retryPolicy.ExecuteAsync(async () =>
            {
                var printFormJobResult = await _printFormJobsClient.GetAsync(printFormJobId);

                return printFormJobResult.Status == PrintFormJobStatus.InProgress ? null : printFormJobResult;
            });

            if (printFormJob is null)
            {
                throw new PrintFormJobExceptions($"Печатная форма документа {documentId} не сформирована за отведенное число опросов.");
            }

            // A job that ended with Error status passes its error text into the thrown exception.
            if (printFormJob.Status == PrintFormJobStatus.Error)
            {
                throw new PrintFormJobExceptions(printFormJob.Error);
            }

            // Any other final status counts as done, and the form is fetched again, now expected
            // to exist.
            printForm = await _printFormsClient.GetAsync(documentId);

            return new FileStreamModel
            {
                Stream = printForm.Value.Item1,
                FileName = printForm.Value.Item2.Replace("\"", string.Empty)
            };
        }

        /// <summary>
        /// The document is flagged as loaded externally and moved to Delivered. Any failure is
        /// wrapped with the document id in the message.
        /// </summary>
        public async Task SendDocumentReceivedState(Guid documentId)
        {
            try
            {
                await _documentsClient.UpdateAsync(documentId, new UpdateDocumentRequestDto
                {
                    IsLoadedInExternalSystem = true,
                    DocumentState = PhotonClientDocumentState.Delivered
                });
            }
            catch (Exception ex)
            {
                throw new PhotonServiceExceptions($"Ошибка отправки запроса в ФОТОН на обновление статуса документа {documentId} на статус: \"{PhotonClientDocumentState.Delivered}\"", ex);
            }
        }

        /// <summary>
        /// This sends the same update as the delivered case, but with Rejected state and the
        /// caller's reason.
        /// </summary>
        public Task SendDocumentDecline(Guid documentId, string reason)
        {
            try
            {
                return _documentsClient.UpdateAsync(documentId, new UpdateDocumentRequestDto
                {
                    IsLoadedInExternalSystem = true,
                    DocumentState = PhotonClientDocumentState.Rejected,
                    Reason = reason
                });
            }
            catch (Exception ex)
            {
                throw new PhotonServiceExceptions($"Ошибка отправки отказа в обработке документа {documentId} из ФОТОН", ex);
            }
        }

        /// <summary>
        /// Paging state passes straight through: declines are listed from fromDateTime, after
        /// lastReceivedDeclineId when one is given, with refusals included.
        /// </summary>
        public async Task<DeclineDto[]> DeclinesList(DateTime fromDateTime, Guid? lastReceivedDeclineId, int pageSize)
        {
            return await _declinesClient.ListAsync(
                fromDateTime, 
                lastReceivedDeclineId, 
                DeclineListIncludeFields.Refusals, 
                pageSize
            );
        }

        public Task<UserDto> GetUserDto(string id)
            => _usersClient.GetAsync(id);

        /// <summary>
        /// Reads up to pagesInBatch pages of incoming documents not yet loaded externally, limited
        /// to senders with the given organizations' codes.
        /// </summary>
        public async Task<DocumentRecordsBatch> GetUnreadDocumentsBatch(IEnumerable<Sed2Organization> sed2Organizations)
        {
            var unreadDocumentsBatch = Enumerable.Empty<DocumentRecordDto>();

            var pagesInBatch = AppSettingsHelper.GetUnreadDocumentsPagesPerBatch();

            var hasMoreDocuments = true;

            var unreadDocumentsListRequest = new DocumentsListRequestDto
            {
                IsLoadedInExternalSystem = false,
                Direction = PhotonClientDocumentFlowDirection.Incoming,
                Page = 1,
                PageSize = AppSettingsHelper.GetUnreadDocumentsPageSize(),
                SenderClientCodes = sed2Organizations.Select(x => x.Code).ToArray()
            };
            while (hasMoreDocuments && unreadDocumentsListRequest.Page <= pagesInBatch) // в запросе  page отсчитывается с единицы
            {
                var unreadDucumentsResult = await _documentsClient.ListAsync(unreadDocumentsListRequest);

                if (unreadDucumentsResult.Data.Any())
                {
                    unreadDocumentsBatch = unreadDocumentsBatch.Concat(unreadDucumentsResult.Data);
                }
                // A page shorter than the page size ends the loop. With page size 50 and 3 pages
                // per batch, pages of 50, 50, 20 stop after page 3 with false. Pages of 50, 50, 50
                // stop because page 4 > 3, with true, and the next batch starts again at page 1.
                hasMoreDocuments = unreadDucumentsResult.Data.Count() == unreadDocumentsListRequest.PageSize;

                unreadDocumentsListRequest.Page++;
            }

            // Records with a blank SenderUserId are dropped only here, after paging, so
            // HasMoreDocuments reflects unfiltered page sizes.
            return new DocumentRecordsBatch
            {
                HasMoreDocuments = hasMoreDocuments,
                DocumentRecords = unreadDocumentsBatch.Where(x => !string.IsNullOrWhiteSpace(x.SenderUserId)).ToArray()
            };
        }
        #region private methods

        /// <summary>
        /// Starts a print-form job and returns its id for the polling in CreatePrintForm.
        /// </summary>
        private async Task<long> CreatePrintFormJob(Guid documentId)
        {
            try
            {
                var printFormJobResult = await _printFormJobsClient.CreateAsync(documentId);
                // A null result or an Error status fails at once. That plain exception is not an
                // HttpApiRequestException, so the filter below does not catch it.
                if (printFormJobResult is null || printFormJobResult.Status == PrintFormJobStatus.Error)
                {
                    throw new Exception($"Возникла ошибка при получении печатной формы");
                }

                return printFormJobResult.Id;
            }
            catch (HttpApiRequestException ex) when ((int)ex.StatusCode == 422)
            {
                // Only HTTP 422 becomes PrintFormJobExceptions carrying the server's message. Any
                // other HTTP error propagates unchanged.
                throw new PrintFormJobExceptions(ex.Message);
            }
        }

        #endregion
    }
}
