using CryptoPortal.Logic.Models.Sed2;
using Photon.Api.Shared.v2._0.Dtos.Documents;

namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Входящий документ в очереди на получение
    /// </summary>
    public class IncomeDocumentInfo
    {
        /// <summary>
        /// Запись о документе на сервере
        /// </summary>
        public DocumentRecordDto DocumentRecord { get; set; }

        /// <summary>
        /// Участник, в папки которого сохраняется документ
        /// </summary>
        public ISed2ClientInteractionEntity ClientInteraction { get; set; }
    }
}
