/*
 * Timed step log; OutcomeDocumentProcessor accepts it as optional and calls it only when it is not
 * null.
 */
namespace CryptoPortal.Logic
{
    public interface IExtendedTimedLogger
    {
        void Log(string logMessage, bool autoStartNewRecord = true);
    }
}
