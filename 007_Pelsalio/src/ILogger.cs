/*
 * Logging interface with info, warning, error, fatal and exception entries. WriteInfo, WriteWarn
 * and WriteError each take a message alone, with a uint event id, or with a string parameter.
 * WriteFatal takes only a message, and Flush takes nothing.
 */
using System;

namespace Pelsalio
{
    public interface ILogger
    {
        void WriteInfo(string msg);
        void WriteInfo(string msg, uint eventId);
        void WriteInfo(string msg, string param);
        void WriteWarn(string msg);
        void WriteWarn(string msg, uint eventId);
        void WriteWarn(string msg, string param);
        void WriteException(Exception ex);
        void WriteException(Exception ex, uint eventId);
        void WriteException(string msg, string param);
        void WriteException(string msg, Exception ex);
        void WriteException(string msg, Exception ex, uint eventId);
        void WriteException(string msg, Exception ex, string param);
        void WriteError(string msg);
        void WriteError(string msg, uint eventId);
        void WriteError(string msg, string param);
        void WriteFatal(string msg);
        void Flush();
    }
}
