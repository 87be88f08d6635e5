namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Тип взаимодействия с внешним ресурсом
    /// </summary>
    public enum ClientInteractionType
    {
        Unknown = 0,
        SED2 = 1,
        BankOfRussia = 2,
        ReadyToRevise = 3,
        ReadyToDailyRevise = 4
    }
}
