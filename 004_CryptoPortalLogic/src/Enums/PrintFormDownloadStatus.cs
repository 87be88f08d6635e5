namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Статус загрузки печатной формы (хранится как int)
    /// </summary>
    public enum PrintFormDownloadStatus
    {
        Receiving = 0,
        Downloaded = 1,
        TransferError = 2
    }
}
