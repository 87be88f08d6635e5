/*
 * Derives straight from Exception, so it sits outside the ExceptionForAdministrator hierarchy and
 * has no MessageForUser or default text. Only the plain message and inner exception are kept and
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace TorveFen.Exceptions
{
    [Serializable]
    public class ExceptionForUser : Exception
    {
        public ExceptionForUser(string message) : base(message)
        {
        }
        
        public ExceptionForUser(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ExceptionForUser(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
