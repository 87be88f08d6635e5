/*
 * Wraps Stopwatch timestamps and the current UTC and local time behind ITimeService.
 */
using System;
using System.Diagnostics;

namespace CryptoPortal.Logic.Services
{
    public class TimeService : ITimeService
    {
        public long GetTimestamp() => Stopwatch.GetTimestamp();
        public DateTime GetUtcNow() => DateTime.UtcNow;
        public DateTime GetLocalNow() => DateTime.Now;
    }
}
