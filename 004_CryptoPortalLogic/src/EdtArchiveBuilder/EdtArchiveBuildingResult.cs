using System;

namespace CryptoPortal.Logic.EdtArchiveBuilder
{
    public class EdtArchiveBuildingResult
    {
        /// <summary>
        /// Defaults to an empty array and message so readers need no null checks.
        /// </summary>
        public EdtArchiveBuildingResult()
        {
            LastSuccessfulFileProcessingResult = Array.Empty<byte>();
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Результат обработки последнего успешно обработанного файла в процессе формирования пакета
        /// </summary>
        public byte[] LastSuccessfulFileProcessingResult { get; set; }

        /// <summary>
        /// Было ли формирования пакета успешным
        /// </summary>
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Сообщние об ошибке возникшей в процессе формирования пакета
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// В процессе формирования пакета были ли ошибки
        /// </summary>
        public bool HasErrors => !IsSuccessful;
    }
}
