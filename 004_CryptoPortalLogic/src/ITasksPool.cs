/*
 * Contracts for a worker pool started with a size, a journal and a cancellation token, and for a
 * queue of tasks of type T.
 */
using System.Threading;

namespace CryptoPortal.Logic
{
    public interface ITaskPoolManager
    {
        void Start(int poolSize, IProcessingJournal processingJournal, CancellationToken cancellationToken);
        void Finish();
    }

    public interface ITasksPool<T>
    {
        void QueueTask(T task);
    }
}
