/*
 * Telemetry collector whose Report discards the elapsed ticks, so nothing is counted or logged.
 */
using CryptoPortal.Logic.Metrics;

namespace CryptoPortal.Metrics
{
    /// <summary>
    /// Телеметрия отключена (CollectTelemetry=false).
    /// </summary>
    public sealed class NoopTelemetryCollector : IOperationsTelemetryCollector
    {
        public void Report(long elapsedStopwatchTicks)
        {
        }
    }
}
