namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Специализированный депозитарий (значение параметра 'Sed' в файле конфигурации)
    /// </summary>
    public enum SpecDepType : int
    {
        Pelsalio = 1,
        Next = 2
    }
}
