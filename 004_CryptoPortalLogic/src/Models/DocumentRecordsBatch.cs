using Photon.Api.Shared.v2._0.Dtos.Documents;

namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Пакет документов
    /// </summary>
    public sealed class DocumentRecordsBatch
    {
        /// <summary>
        /// Имеются ли ещё документы для получения
        /// </summary>
        public bool HasMoreDocuments { get; set; }

        /// <summary>
        /// Пакет документов
        /// </summary>
        public DocumentRecordDto[] DocumentRecords { get; set; }
    }
}
