/*
 * Stores send jobs created after submission, and finds and processes a stored job after a delay
 * given in seconds.
 */
using System.Threading.Tasks;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models;

namespace CryptoPortal.Logic
{
    public interface IDocumentJobsService
    {
        Task AddJobToDbAsync(DocumentJobInfo documentJobInfo);
        Task<FindAndProcessJobStatus> FindAndProcessDocumentJob(IProcessingJournal processingJournal, int documentJobDelaySeconds);
    }
}
