/*
 * Starts and stops background processing of send jobs and reports whether it is busy.
 */
namespace CryptoPortal.Logic
{
    public interface IDocumentJobStatusBackgroundService
    {
        void StartJobsProcessing(IProcessingJournal processingJournal);
        void StopJobsProcessing();
        bool IsBusy();
    }
}
