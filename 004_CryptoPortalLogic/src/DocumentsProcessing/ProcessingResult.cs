/*
 * Success or error flag with an optional message; both factories leave MessageError null.
 */
namespace CryptoPortal.Logic.DocumentsProcessing
{
    public class ProcessingResult
    {
        public string MessageError { get; set; }
        public bool HasError { get; set; }

        public static ProcessingResult Success() => new ProcessingResult { HasError = false };

        public static ProcessingResult Error() => new ProcessingResult { HasError = true };
    }
}
