namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Направление документа
    /// </summary>
    public enum DocDirectionType
    {
        Income = 0,
        Outcome = 1
    }
}
