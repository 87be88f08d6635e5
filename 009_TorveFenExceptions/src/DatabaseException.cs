/*
 * Narrows CriticalException to a database-specific type that callers can catch on its own, while a
 * catch of CriticalException or ExceptionForAdministrator still handles it. It adds no state and
 * passes every argument straight up the chain.
 */
using System;
using System.Runtime.Serialization;

namespace TorveFen.Exceptions
{
    [Serializable]
    public class DatabaseException : CriticalException
    {
        public DatabaseException(string message) : base(message)
        {
        }

        public DatabaseException(string message, string messageForUser)
            : base(message, messageForUser)
        {
        }

        public DatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public DatabaseException(string message, string messageForUser, Exception innerException)
            : base(message, messageForUser, innerException)
        {
        }

        /// <summary>
        /// MessageForUser is restored by the ExceptionForAdministrator deserialization constructor
        /// further up the chain.
        /// </summary>
        protected DatabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
