// Stand-in for the document-exchange server's client library (Photon.Api.Client.Clients.v2._0): the v2 clients
// over Cynodor's HttpServiceClient. Routes are under <Url>/api/v2; stubs/PhotonServer/Program.cs lists them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Cynodor.Shared.Api.Client;
using Cynodor.Shared.Api.Client.Extensions;
using Cynodor.Shared.Api.Client.Utils;
using Microsoft.Extensions.Options;
using Photon.Api.Client.Exceptions;
using Photon.Api.Client.Interfaces.v2._0;
using Photon.Api.Shared.Common;
using Photon.Api.Shared.v2._0.Definitions;
using Photon.Api.Shared.v2._0.Dtos.Clients;
using Photon.Api.Shared.v2._0.Dtos.Declines;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.PrintForms;
using Photon.Api.Shared.v2._0.Dtos.Users;

namespace Photon.Api.Client.Clients.v2._0
{
    internal sealed class PhotonClientV2 : IPhotonClientV2
    {
        public PhotonClientV2(HttpClient httpClient, IOptions<ApiSettings> settings)
        {
            var client = new PhotonHttpClient(httpClient, settings);
            Clients = client;
            Users = client;
            Documents = client;
            DocumentJobs = client;
            PrintForms = client;
            PrintFormJobs = client;
            Declines = client;
        }

        public IClientsClientV2 Clients { get; }
        public IUsersClientV2 Users { get; }
        public IDocumentsClientV2 Documents { get; }
        public IDocumentJobsClientV2 DocumentJobs { get; }
        public IPrintFormsClientV2 PrintForms { get; }
        public IPrintFormJobsClientV2 PrintFormJobs { get; }
        public IDeclinesClientV2 Declines { get; }
    }

    internal sealed class PhotonHttpClient : HttpServiceClient, IClientsClientV2, IUsersClientV2, IDocumentsClientV2,
        IDocumentJobsClientV2, IPrintFormsClientV2, IPrintFormJobsClientV2, IDeclinesClientV2
    {
        public PhotonHttpClient(HttpClient client, IOptions<ApiSettings> settings) : base(client, settings)
        {
        }

        private static async Task<T> Call<T>(Func<Task<T>> call)
        {
            try
            {
                return await call();
            }
            catch (HttpServiceException ex)
            {
                throw HttpApiRequestException.From(ex.StatusCode, ex.Content);
            }
        }

        private static Task Call(Func<Task> call) => Call(async () => { await call(); return true; });

        private static HttpQueryParameters Paging(PagingQuery query)
            => new HttpQueryParameters { { "page", query.Page.ToString() }, { "pageSize", query.PageSize.ToString() } };

        Task<PagedListDto<ClientDto>> IClientsClientV2.ListAsync(ClientsListRequestDto request)
            => Call(() => GetAsync<PagedListDto<ClientDto>>("/v2/clients", Paging(request)));

        public Task<PagedListDto<UserDto>> ListUsersAsync(Guid clientId, PagingQuery query)
            => Call(() => GetAsync<PagedListDto<UserDto>>($"/v2/clients/{clientId}/users", Paging(query)));

        Task<UserDto> IUsersClientV2.GetAsync(string id)
            => Call(() => GetAsync<UserDto>($"/v2/users/{Uri.EscapeDataString(id)}"));

        Task<PagedListDto<DocumentRecordDto>> IDocumentsClientV2.ListAsync(DocumentsListRequestDto request)
        {
            var args = Paging(request);
            if (request.IsLoadedInExternalSystem.HasValue)
                args.Add("isLoadedInExternalSystem", request.IsLoadedInExternalSystem.Value ? "true" : "false");
            if (request.Direction.HasValue)
                args.Add("direction", request.Direction.Value.ToString());
            if (request.SenderClientCodes != null)
            {
                // An empty list sends one empty code, which matches no sender.
                foreach (var code in request.SenderClientCodes.DefaultIfEmpty(""))
                    args.Add("senderClientCodes", code);
            }
            return Call(() => GetAsync<PagedListDto<DocumentRecordDto>>("/v2/documents", args));
        }

        Task<DocumentDto> IDocumentsClientV2.GetAsync(Guid documentId)
            => Call(() => GetAsync<DocumentDto>($"/v2/documents/{documentId}"));

        public Task<EdtStreamDto> GetEdtAsync(Guid documentId) => Call(async () =>
        {
            var memory = new MemoryStream();
            using (var stream = await DownloadStreamAsync($"/v2/documents/{documentId}/edt"))
                await stream.CopyToAsync(memory);
            memory.Position = 0;
            return new EdtStreamDto { Stream = memory, Size = memory.Length };
        });

        public Task UpdateAsync(Guid documentId, UpdateDocumentRequestDto request)
            => Call(() => PatchAsync($"/v2/documents/{documentId}", request));

        public Task<DocumentJobDto> CreateAsync(string fileName, long size, Stream content)
            => Call(() => UploadFileAsync<DocumentJobDto>("/v2/document-jobs", content, fileName, size));

        Task<DocumentJobDto> IDocumentJobsClientV2.GetAsync(long documentJobId)
            => Call(() => GetAsync<DocumentJobDto>($"/v2/document-jobs/{documentJobId}"));

        async Task<(Stream, string)?> IPrintFormsClientV2.GetAsync(Guid documentId)
        {
            // Read here rather than through DownloadStreamAsync, for the file name in Content-Disposition.
            using (var response = await Client.GetAsync($"{BaseAddress}/v2/documents/{documentId}/print-form"))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return null;
                await Call(() => response.EnsureSuccess());
                var memory = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
                var disposition = response.Content.Headers.ContentDisposition;
                return (memory, disposition?.FileNameStar ?? disposition?.FileName ?? $"{documentId}.txt");
            }
        }

        public Task<PrintFormJobDto> CreateAsync(Guid documentId)
            => Call(() => PostAsync<Dictionary<string, Guid>, PrintFormJobDto>("/v2/print-form-jobs",
                new Dictionary<string, Guid> { ["documentId"] = documentId }));

        Task<PrintFormJobDto> IPrintFormJobsClientV2.GetAsync(long printFormJobId)
            => Call(() => GetAsync<PrintFormJobDto>($"/v2/print-form-jobs/{printFormJobId}"));

        public Task<DeclineDto[]> ListAsync(DateTime from, Guid? lastReceivedDeclineId, DeclineListIncludeFields include, int pageSize)
        {
            var args = new HttpQueryParameters
            {
                { "from", from.ToString("o", CultureInfo.InvariantCulture) },
                { "include", include.ToString() },
                { "pageSize", pageSize.ToString() }
            };
            if (lastReceivedDeclineId.HasValue)
                args.Add("lastId", lastReceivedDeclineId.Value.ToString());
            return Call(() => GetAsync<DeclineDto[]>("/v2/declines", args));
        }
    }
}
