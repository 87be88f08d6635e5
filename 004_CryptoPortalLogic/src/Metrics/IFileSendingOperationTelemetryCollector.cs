namespace CryptoPortal.Logic.Metrics
{
    /// <summary>
    /// Сбор времени отправки исходящего файла
    /// </summary>
    public interface IFileSendingOperationTelemetryCollector
    {
        /// <param name="elapsed">Разность значений Stopwatch.GetTimestamp()</param>
        void Report(long elapsed);
    }
}
