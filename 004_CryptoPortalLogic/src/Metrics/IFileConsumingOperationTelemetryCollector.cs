namespace CryptoPortal.Logic.Metrics
{
    /// <summary>
    /// Сбор времени обработки входящего документа
    /// </summary>
    public interface IFileConsumingOperationTelemetryCollector
    {
        /// <param name="elapsed">Разность значений Stopwatch.GetTimestamp()</param>
        void Report(long elapsed);
    }
}
