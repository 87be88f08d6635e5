using System.IO.Abstractions;
using CryptoPortal.Logic.Models.Sed2;

namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Исходящий файл в очереди на отправку
    /// </summary>
    public class OutcomeDocumentInfo
    {
        /// <summary>
        /// Файл для отправки
        /// </summary>
        public IFileInfo FileInfo { get; set; }

        /// <summary>
        /// Участник, из папок которого взят файл
        /// </summary>
        public ISed2ClientInteractionEntity ClientInteraction { get; set; }

        public bool HasEmptyFile()
        {
            return FileInfo.Length == 0;
        }
    }
}
