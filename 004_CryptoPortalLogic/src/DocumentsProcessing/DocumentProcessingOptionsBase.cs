/*
 * Abstract base for document processing options, carrying only a nullable debug flag that derived
 * option sets inherit.
 */
namespace CryptoPortal.Logic.DocumentsProcessing
{
    public abstract class DocumentProcessingOptionsBase
    {
        /// <summary>
        /// Include debug info.
        /// </summary>
        public bool? IsRunningInDebugMode { get; set; }

        protected DocumentProcessingOptionsBase()
        { }
    }
}
