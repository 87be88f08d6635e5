namespace CryptoPortal.Logic.Metrics
{
    /// <summary>
    /// Сбор времени подготовки файла к отправке (проверка, переименование, построение архива)
    /// </summary>
    public interface IFilePreparingForSendingOperationTelemetryCollector
    {
        /// <param name="elapsed">Разность значений Stopwatch.GetTimestamp()</param>
        void Report(long elapsed);
    }
}
