using System;

namespace CryptoPortal.Logic.Exceptions
{
    /// <summary>
    /// Недопустимое имя исходящего файла
    /// </summary>
    public class InvalidFileNameException : Exception
    {
        public InvalidFileNameException(string message) : base(message)
        { }
    }
}
