/*
 * Request to change one document: DocumentId picks it, and the two nullable fields may be left
 * unset.
 */
using Photon.Api.Shared.Common;
using System;

namespace CryptoPortal.Logic.Models
{
    public sealed class UpdateDocumentRequest
    {
        public Guid DocumentId { get; set; }
        public bool? IsLoadedInExternalSystem { get; set; }
        public DocumentState? DocumentState { get; set; }
        public string Reason { get; set; }
    }
}
