/*
 * Makes CriticalException a subtype of ExceptionForAdministrator, so catching
 * ExceptionForAdministrator also catches it. Each constructor passes its arguments unchanged to
 * the base, so MessageForUser and its default come entirely from the base class.
 */
using System;
using System.Runtime.Serialization;
using TorveFen.Properties;

namespace TorveFen.Exceptions
{
    [Serializable]
    public class CriticalException : ExceptionForAdministrator
    {
        public CriticalException(string message) : base(message)
        {
        }

        /// <summary>
        /// When messageForUser is null, the base constructor stores the default user text in its
        /// place.
        /// </summary>
        public CriticalException(string message, string messageForUser)
            : base(message, messageForUser)
        {
        }

        public CriticalException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CriticalException(string message, string messageForUser, Exception innerException)
            : base(message, messageForUser, innerException)
        {
        }

        protected CriticalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
