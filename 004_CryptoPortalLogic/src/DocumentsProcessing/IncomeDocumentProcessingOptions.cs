/*
 * Income document processing options: an XSD path for checking and allowed print-form file types,
 * plus the inherited debug flag.
 */
namespace CryptoPortal.Logic.DocumentsProcessing
{
    public class IncomeDocumentProcessingOptions : DocumentProcessingOptionsBase
    {
        public string CheckIncomeXsdPath { get; set; }

        public string[] AllowedPrintFormsFileTypes { get; set; }

        public IncomeDocumentProcessingOptions()
        { }
    }
}
