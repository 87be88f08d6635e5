namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Тип записи журнала (хранится как int)
    /// </summary>
    public enum LogTypes
    {
        Info = 0,
        Error = 1,
        Attention = 2,
        Message = 3,
        MsgError = 4
    }
}
