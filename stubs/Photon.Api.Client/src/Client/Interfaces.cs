// Stand-in for the document-exchange server's client library (Photon.Api.Client.Interfaces.v2._0): the v2 client interfaces.
using System;
using System.IO;
using System.Threading.Tasks;
using Photon.Api.Shared.Common;
using Photon.Api.Shared.v2._0.Definitions;
using Photon.Api.Shared.v2._0.Dtos.Clients;
using Photon.Api.Shared.v2._0.Dtos.Declines;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.PrintForms;
using Photon.Api.Shared.v2._0.Dtos.Users;

namespace Photon.Api.Client.Interfaces.v2._0
{
    public interface IPhotonClientV2Factory
    {
        /// <summary>A client whose requests carry the signed-in user's access token.</summary>
        IPhotonClientV2 CreateForAccessToken();
    }

    public interface IPhotonClientV2
    {
        IClientsClientV2 Clients { get; }
        IUsersClientV2 Users { get; }
        IDocumentsClientV2 Documents { get; }
        IDocumentJobsClientV2 DocumentJobs { get; }
        IPrintFormsClientV2 PrintForms { get; }
        IPrintFormJobsClientV2 PrintFormJobs { get; }
        IDeclinesClientV2 Declines { get; }
    }

    public interface IClientsClientV2
    {
        Task<PagedListDto<ClientDto>> ListAsync(ClientsListRequestDto request);
        Task<PagedListDto<UserDto>> ListUsersAsync(Guid clientId, PagingQuery query);
    }

    public interface IUsersClientV2
    {
        Task<UserDto> GetAsync(string id);
    }

    public interface IDocumentsClientV2
    {
        Task<PagedListDto<DocumentRecordDto>> ListAsync(DocumentsListRequestDto request);
        Task<DocumentDto> GetAsync(Guid documentId);
        Task<EdtStreamDto> GetEdtAsync(Guid documentId);
        Task UpdateAsync(Guid documentId, UpdateDocumentRequestDto request);
    }

    public interface IDocumentJobsClientV2
    {
        Task<DocumentJobDto> CreateAsync(string fileName, long size, Stream content);
        Task<DocumentJobDto> GetAsync(long documentJobId);
    }

    public interface IPrintFormsClientV2
    {
        /// <summary>The print form and its file name; null when the document has none yet.</summary>
        Task<(Stream, string)?> GetAsync(Guid documentId);
    }

    public interface IPrintFormJobsClientV2
    {
        Task<PrintFormJobDto> CreateAsync(Guid documentId);
        Task<PrintFormJobDto> GetAsync(long printFormJobId);
    }

    public interface IDeclinesClientV2
    {
        /// <summary>Declines created after (from, lastReceivedDeclineId), oldest first.</summary>
        Task<DeclineDto[]> ListAsync(DateTime from, Guid? lastReceivedDeclineId, DeclineListIncludeFields include, int pageSize);
    }
}
