/*
 * Lock gives an IDisposable, for use in a using block.
 */
using System;

namespace Pelsalio.Shared.Lockers
{
    public interface ISingleLocker
    {
        IDisposable Lock();
    }
}
