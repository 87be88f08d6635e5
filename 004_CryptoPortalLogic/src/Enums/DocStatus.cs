namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Статус документа в журнале документов
    /// </summary>
    public enum DocStatus
    {
        Sending = 0,
        Sent = 1,
        Delivered = 2,
        Declined = 3,
        Error = 4
    }
}
