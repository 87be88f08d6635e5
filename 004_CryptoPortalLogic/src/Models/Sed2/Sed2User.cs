namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Пользователь организации без своих настроек
    /// </summary>
    public class Sed2User : ISed2UserInfo
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
