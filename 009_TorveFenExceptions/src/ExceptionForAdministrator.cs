/*
 * Pairs an exception's technical Message with a separate MessageForUser text, falling back to a
 * resource-defined default when none is given. The shorter constructors pass null for what they
 * omit into the four-argument one. GetObjectData and the serialization constructor carry
 * MessageForUser through serialization.
 */
using System;
using System.Runtime.Serialization;
using TorveFen.Properties;

namespace TorveFen.Exceptions
{
    [Serializable]
    public class ExceptionForAdministrator : Exception
    {
        public static string DefaultMessageForUser => Resources.DefaultExceptionMessageForUser;

        public string MessageForUser { get; private set; }

        public ExceptionForAdministrator(string message) : this(message, null, null)
        {
        }

        public ExceptionForAdministrator(string message, string messageForUser)
            : this(message, messageForUser, null)
        {
        }

        public ExceptionForAdministrator(string message, Exception innerException) : this(message, null, innerException)
        {
        }

        public ExceptionForAdministrator(string message, string messageForUser, Exception innerException)
            : base(message, innerException)
        {
            // Every public constructor ends here, so a null messageForUser is always replaced with
            // the default text at construction.
            MessageForUser = messageForUser ?? DefaultMessageForUser;
        }

        protected ExceptionForAdministrator(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the value under the same key that GetObjectData writes, so the two names must
            // stay in step.
            MessageForUser = info.GetString(nameof(MessageForUser));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(MessageForUser), MessageForUser);
        }
    }
}
