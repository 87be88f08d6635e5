/*
 * Starts background polling for declines that writes into the given journal.
 */
namespace CryptoPortal.Logic.DeclinesSearcher
{
    public interface IDeclinesSearcher
    {
        void StartSearcher(IProcessingJournal processingJournal);
    }
}
