// Stand-in for the document-exchange server's client library (Photon.Api.Shared.v2._0.Dtos.*): the DTOs on the wire (JSON).
using System;
using System.IO;
using Photon.Api.Shared.Common;
using Photon.Api.Shared.v2._0.Definitions;

namespace Photon.Api.Shared.v2._0.Dtos.Users
{
    public class UserDto
    {
        /// <summary>The user's alt code.</summary>
        public string Code { get; set; }
        public string FullName { get; set; }
    }
}

namespace Photon.Api.Shared.v2._0.Dtos.Clients
{
    public class ClientDto
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
    }

    public class ClientsListRequestDto : PagingQuery
    {
    }
}

namespace Photon.Api.Shared.v2._0.Dtos.Documents
{
    public class DocumentDto
    {
        public string FileName { get; set; }
    }

    public class DocumentRecordDto
    {
        public Guid Id { get; set; }
        public string SenderClientCode { get; set; }
        public string SenderUserId { get; set; }
    }

    public class DocumentsListRequestDto : PagingQuery
    {
        public bool? IsLoadedInExternalSystem { get; set; }
        public DocumentFlowDirection? Direction { get; set; }
        public string[] SenderClientCodes { get; set; }
    }

    public class UpdateDocumentRequestDto
    {
        public bool? IsLoadedInExternalSystem { get; set; }
        public DocumentState? DocumentState { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>The document's .edt file, read into memory.</summary>
    public class EdtStreamDto
    {
        public Stream Stream { get; set; }
        public long Size { get; set; }
    }

    public class DocumentJobDto
    {
        public long Id { get; set; }
        public Guid? DocumentId { get; set; }
        public DocumentJobStatus Status { get; set; }
        public string Error { get; set; }
    }
}

namespace Photon.Api.Shared.v2._0.Dtos.PrintForms
{
    public class PrintFormJobDto
    {
        public long Id { get; set; }
        public PrintFormJobStatus Status { get; set; }
        public string Error { get; set; }
    }
}

namespace Photon.Api.Shared.v2._0.Dtos.Declines
{
    public class DeclineDto
    {
        public Guid Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public Guid DocumentId { get; set; }
        public string Reason { get; set; }
        public Photon.Api.Shared.v2._0.Dtos.Documents.DocumentDto Document { get; set; }
    }
}
