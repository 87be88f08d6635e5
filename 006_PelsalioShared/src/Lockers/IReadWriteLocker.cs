/*
 * Pairs a read lock and a write lock, each taken through ISingleLocker.
 */
namespace Pelsalio.Shared.Lockers
{
    public interface IReadWriteLocker
    {
        ISingleLocker Read { get; }

        ISingleLocker Write { get; }
    }
}
