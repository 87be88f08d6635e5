using System;

namespace TorveFen.Threading
{
    /// <summary>
    /// Runs a delegate on the reporter's own (e.g. UI) context, like Control.Invoke.
    /// </summary>
    public interface IReporter
    {
        object Invoke(Delegate method, params object[] args);
    }
}
