namespace CryptoPortal.Logic.DocumentsProcessing
{
    /// <summary>
    /// Represents the result of income documents processing.
    /// </summary>
    public class DocumentProcessingResult
    {
        /// <summary>
        /// Determines if any documents were processed.
        /// </summary>
        public bool HasProcessed
        {
            get; set;
        }

        /// <summary>
        /// Name of the processed file. It stays null unless the processor sets it.
        /// </summary>
        public string FileName
        {
            get; set;
        }

        public DocumentProcessingResult()
        { }
    }
}
