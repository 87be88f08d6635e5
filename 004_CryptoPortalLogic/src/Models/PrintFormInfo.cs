namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Печатная форма в очереди на получение (хранится в файле очереди)
    /// </summary>
    public class PrintFormInfo
    {
        /// <summary>
        /// Идентификатор документа (Guid)
        /// </summary>
        public string DocUniqueId { get; set; }

        /// <summary>
        /// Директория для сохранения печатной формы
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Число выполненных попыток
        /// </summary>
        public int TryCounter { get; set; }
    }
}
