namespace CryptoPortal.Logic.Metrics
{
    /// <summary>
    /// Один сборщик для всех операций
    /// </summary>
    public interface IOperationsTelemetryCollector : IFilePreparingForSendingOperationTelemetryCollector,
        IFileSendingOperationTelemetryCollector, IFileConsumingOperationTelemetryCollector
    {
    }
}
