using System;
using System.Threading;

namespace TorveFen.Threading
{
    /// <summary>
    /// Periodic timer whose callbacks never overlap: the next tick is scheduled only after the
    /// callback returns. StartTimer/StopTimer may be called from inside the callback and never
    /// wait for it. Exceptions of the callback are swallowed.
    /// </summary>
    public class SafeTimer
    {
        private readonly TimerCallback _callback;
        private readonly int _period;
        private readonly Timer _timer;
        private readonly object _sync = new object();
        private bool _enabled;
        private bool _running;

        public SafeTimer(TimerCallback callback, int period)
        {
            _callback = callback;
            _period = period;
            _timer = new Timer(Tick, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// With restart, the next tick is due a full period from now even if the timer is running.
        /// </summary>
        public void StartTimer(bool restart)
        {
            lock (_sync)
            {
                if (_enabled && !restart) return;
                _enabled = true;
                if (!_running) _timer.Change(_period, Timeout.Infinite);
            }
        }

        public void StopTimer()
        {
            lock (_sync)
            {
                _enabled = false;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void Tick(object state)
        {
            lock (_sync)
            {
                if (!_enabled || _running) return;
                _running = true;
            }

            try
            {
                _callback(state);
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (_sync)
                {
                    _running = false;
                    if (_enabled) _timer.Change(_period, Timeout.Infinite);
                }
            }
        }
    }
}
