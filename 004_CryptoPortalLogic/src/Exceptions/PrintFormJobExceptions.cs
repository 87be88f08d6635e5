using System;

namespace CryptoPortal.Logic.Exceptions
{
    /// <summary>
    /// Ошибка задания по получению печатной формы
    /// </summary>
    public class PrintFormJobExceptions : Exception
    {
        public PrintFormJobExceptions(string message) : base(message)
        { }
    }
}
