using System;

namespace CryptoPortal.Logic.Exceptions
{
    /// <summary>
    /// Ошибка при работе с сервером Фотон
    /// </summary>
    public class PhotonServiceExceptions : Exception
    {
        public PhotonServiceExceptions(string message) : base(message)
        { }

        public PhotonServiceExceptions(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
