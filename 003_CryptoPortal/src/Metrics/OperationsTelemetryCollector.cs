/*
 * Keeps separate running statistics for three operations (preparing, sending and receiving a file)
 * and logs a summary line each time one is reported. Each interface's Report is implemented
 * explicitly and routed to its own OperationStatistics, so a caller holding one of the three
 * collector interfaces feeds only that operation's figures.
 */
using System;
using System.Diagnostics;
using CryptoPortal.Logic.Metrics;
using Pelsalio;

namespace CryptoPortal.Metrics
{
    /// <summary>
    /// Считает по каждой операции количество, суммарное, минимальное и максимальное время и пишет их в лог.
    /// </summary>
    public sealed class OperationsTelemetryCollector : IOperationsTelemetryCollector
    {
        private readonly OperationStatistics _preparing = new OperationStatistics("Подготовка файла к отправке");
        private readonly OperationStatistics _sending = new OperationStatistics("Отправка файла");
        private readonly OperationStatistics _consuming = new OperationStatistics("Приём файла");

        void IFilePreparingForSendingOperationTelemetryCollector.Report(long elapsedStopwatchTicks) => _preparing.Add(elapsedStopwatchTicks);

        void IFileSendingOperationTelemetryCollector.Report(long elapsedStopwatchTicks) => _sending.Add(elapsedStopwatchTicks);

        void IFileConsumingOperationTelemetryCollector.Report(long elapsedStopwatchTicks) => _consuming.Add(elapsedStopwatchTicks);

        private sealed class OperationStatistics
        {
            private readonly string _name;
            private long _count;
            private double _totalMs;
            /// <summary>
            /// Starts at double.MaxValue so the first sample always becomes the minimum.
            /// </summary>
            private double _minMs = double.MaxValue;
            private double _maxMs;

            public OperationStatistics(string name)
            {
                _name = name;
            }

            public void Add(long elapsedStopwatchTicks)
            {
                // Converts Stopwatch ticks to milliseconds: with a frequency of 10,000,000 ticks
                // per second, 25,000,000 ticks give 2,500 ms.
                var ms = elapsedStopwatchTicks * 1000.0 / Stopwatch.Frequency;
                string line;
                lock (this)
                {
                    _count++;
                    _totalMs += ms;
                    _minMs = Math.Min(_minMs, ms);
                    _maxMs = Math.Max(_maxMs, ms);
                    // The line is built inside the lock so count, average, minimum and maximum
                    // come from the same update; the log write happens after the lock is released.
                    line = $"Телеметрия. {_name}: {ms:F0} мс; всего {_count}, среднее {_totalMs / _count:F0} мс, мин. {_minMs:F0} мс, макс. {_maxMs:F0} мс";
                }

                RenteVo.Instance.WriteInfo(line);
            }
        }
    }
}
