/*
 * Collects the extended log of one document's processing in memory and appends it to
 * Logs/CryptoPortal.Extended.log under Global.DataDirectory. Each record carries the wall-clock
 * time and the milliseconds since the previous restart of the stopwatch, which starts when the
 * logger is created. One lock guards both the buffer and the stopwatch, so Log and WriteToFile can
 * be called from different threads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using CryptoPortal.Logic;

namespace CryptoPortal.Helpers
{
    /// <summary>
    /// Расширенный лог обработки одного документа: каждое сообщение с временем, прошедшим с начала записи.
    /// </summary>
    public sealed class ExtendedTimedLogger : IExtendedTimedLogger
    {
        private readonly object _lock = new object();
        private readonly StringBuilder _records = new StringBuilder();
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public static string FilePath => Path.Combine(Global.DataDirectory, "Logs", "CryptoPortal.Extended.log");

        public void Log(string logMessage, bool autoStartNewRecord = true)
        {
            lock (_lock)
            {
                _records.AppendLine($"{DateTime.Now:HH:mm:ss.fff} (+{_stopwatch.ElapsedMilliseconds} мс) {logMessage}");
                // When autoStartNewRecord is false, the stopwatch keeps running, so the next
                // message's elapsed time also counts the time before this message.
                if (autoStartNewRecord)
                    _stopwatch.Restart();
            }
        }

        public void WriteToFile(string header, string footer)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                // Header, records and footer are written as one UTF-8 append. The buffer is not
                // cleared, so a second call writes the same records again.
                File.AppendAllText(FilePath, header + _records + footer, Encoding.UTF8);
            }
        }
    }
}
