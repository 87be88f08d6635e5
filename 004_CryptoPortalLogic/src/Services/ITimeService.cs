/*
 * Supplies the current time, as a long timestamp and as a local DateTime.
 */
using System;

namespace CryptoPortal.Logic.Services
{
    /// <summary>
    /// Источник времени
    /// </summary>
    public interface ITimeService
    {
        long GetTimestamp();
        DateTime GetLocalNow();
    }
}
