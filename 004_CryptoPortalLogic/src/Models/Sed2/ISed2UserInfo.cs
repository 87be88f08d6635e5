namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Пользователь организации
    /// </summary>
    public interface ISed2UserInfo
    {
        string Name { get; }
        string Code { get; }
    }
}
