namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Вид участника СЭД2
    /// </summary>
    public enum Sed2ClientType
    {
        Organization = 0,
        User = 1
    }
}
