/*
 * Keeps the queue of print forms awaiting upload as one shared in-memory PrintFormsInfo and
 * mirrors it to PrintFormsQueue.xml in the data directory. AddToCache, RemoveFromCache and
 * UpdateCacheFromFile all take the same lock, so a change and its file write finish before another
 * change or reload starts.
 */
using System.IO;
using CryptoPortal.Logic.Models;
using CryptoPortal.Models;
using CryptoPortal.Utils;

namespace CryptoPortal.Helpers
{
    /// <summary>
    /// Очередь печатных форм, ожидающих загрузки; каждое изменение сразу записывается в файл.
    /// </summary>
    public static class PrintFormsQueueFile
    {
        private static readonly object Lock = new object();

        public static string FilePath => Path.Combine(Global.DataDirectory, "PrintFormsQueue.xml");

        public static PrintFormsInfo Cache { get; private set; } = new PrintFormsInfo();

        public static void AddToCache(PrintFormInfo item)
        {
            lock (Lock)
            {
                Cache.PrintForms.Add(item);
                // The whole list is rewritten on every add, so the file matches memory when the
                // call returns.
                Cache.SerializeToXmlFile(FilePath);
            }
        }

        public static void RemoveFromCache(string docUniqueId)
        {
            lock (Lock)
            {
                var item = Cache[docUniqueId];
                if (item == null)
                    return;

                Cache.PrintForms.Remove(item);
                Cache.SerializeToXmlFile(FilePath);
            }
        }

        /// <summary>
        /// Нет файла - пустая очередь.
        /// </summary>
        public static void UpdateCacheFromFile()
        {
            lock (Lock)
            {
                // Replaces the Cache object rather than refilling it, so a reference taken earlier
                // keeps the old list.
                Cache = File.Exists(FilePath) ? FilePath.DeserializeFromFileToObject<PrintFormsInfo>() : new PrintFormsInfo();
            }
        }
    }
}
