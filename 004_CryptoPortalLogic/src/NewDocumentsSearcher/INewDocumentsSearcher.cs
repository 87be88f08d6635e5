using System.Threading;
using System.Threading.Tasks;

namespace CryptoPortal.Logic.NewDocumentsSearcher
{
    /// <summary>
    /// Поиск новых документов и постановка их в очередь обработки
    /// </summary>
    public interface INewDocumentsSearcher
    {
        Task Search(int maxTasks, ITaskPoolManager tasksPoolManager, IProcessingJournal journal, NewDocumentsSearcherOptions options, CancellationToken ct);
    }
}
