/*
 * Empties a concurrent queue by dequeuing until it is empty, which also removes items enqueued
 * while it runs.
 */
using System.Collections.Concurrent;

namespace CryptoPortal.Extensions
{
    public static class ConcurrentQueueExtensions{
        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            while (queue.TryDequeue(out _));
        }
    }
}
