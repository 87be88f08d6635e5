/*
 * Checks the TorveFen exception types and SafeTimer. The exception tests cover the fallback user
 * message and catching DatabaseException through a CriticalException handler. The timer tests
 * drive a real SafeTimer with short periods and use counters and events with generous timeouts to
 * check periodic ticks, no overlap, restarts from inside a callback, and a stop that does not
 * wait.
 */
using System;
using System.Threading;
using TorveFen.Exceptions;
using TorveFen.Threading;
using Xunit;

namespace Security.Tests.Base
{
    public class TorveFenExceptionTests
    {
        /// <summary>
        /// Each factory builds an exception without user text: DatabaseException gets null for it,
        /// and the other two take no user text at all.
        /// </summary>
        public static TheoryData<Func<string, ExceptionForAdministrator>> MadeWithoutUserText => new TheoryData<Func<string, ExceptionForAdministrator>>
        {
            m => new ExceptionForAdministrator(m),
            m => new CriticalException(m, new Exception("inner")),
            m => new DatabaseException(m, null, null),
        };

        [Theory]
        [MemberData(nameof(MadeWithoutUserText))]
        public void MessageForUser_falls_back_to_default_text(Func<string, ExceptionForAdministrator> create)
        {
            var ex = create("admin text");

            Assert.Equal("admin text", ex.Message);
            Assert.False(string.IsNullOrWhiteSpace(ExceptionForAdministrator.DefaultMessageForUser));
            Assert.Equal(ExceptionForAdministrator.DefaultMessageForUser, ex.MessageForUser);
        }

        [Fact]
        public void Given_user_text_is_kept_and_handlers_of_the_base_catch_it()
        {
            var inner = new InvalidOperationException();
            ExceptionForAdministrator caught = null;
            // A CriticalException handler catches the DatabaseException, so the given user text
            // and the inner exception must survive being caught through the base type.
            try { throw new DatabaseException("db down", "Нет связи с базой", inner); }
            catch (CriticalException ex) { caught = ex; }

            Assert.Equal("Нет связи с базой", caught.MessageForUser);
            Assert.Same(inner, caught.InnerException);
        }
    }

    public class SafeTimerTests
    {
        [Fact]
        public void Ticks_periodically_until_stopped()
        {
            var ticks = new CountdownEvent(3);
            // The IsSet guard keeps Signal from throwing once the count has reached zero, since
            // ticks may keep arriving until StopTimer runs.
            var timer = new SafeTimer(_ => { if (!ticks.IsSet) ticks.Signal(); }, 20);

            timer.StartTimer(true);

            Assert.True(ticks.Wait(3000));
            timer.StopTimer();
        }

        [Fact]
        public void Callbacks_never_overlap_and_exceptions_do_not_stop_it()
        {
            // maxRunning is updated without Interlocked. With no overlap, only one callback
            // touches it at a time.
            int running = 0, maxRunning = 0, count = 0;
            var done = new ManualResetEventSlim();
            SafeTimer timer = null;
            timer = new SafeTimer(_ =>
            {
                var now = Interlocked.Increment(ref running);
                if (now > maxRunning) maxRunning = now;
                // Sleeping 40 ms against a 5 ms period means any overlap would push running to 2.
                Thread.Sleep(40);
                Interlocked.Decrement(ref running);
                if (Interlocked.Increment(ref count) == 4) { timer.StopTimer(); done.Set(); }
                // Every call throws, so reaching a count of 4 shows that an exception does not
                // stop the timer.
                throw new InvalidOperationException("tick failed");
            }, 5);

            timer.StartTimer(true);

            Assert.True(done.Wait(5000));
            Assert.Equal(1, maxRunning);
        }

        [Fact]
        public void Stop_and_restart_from_inside_the_callback_do_not_block()
        {
            // As Processor.TimerTick: StopTimer, then Start() -> StartTimer(true), on the timer thread.
            int count = 0;
            var third = new ManualResetEventSlim();
            SafeTimer timer = null;
            timer = new SafeTimer(_ =>
            {
                var n = Interlocked.Increment(ref count);
                // Stopping and then restarting on the timer's own thread must not deadlock. After
                // the third tick no restart happens.
                timer.StopTimer();
                if (n < 3) timer.StartTimer(true);
                else third.Set();
            }, 10);

            timer.StartTimer(true);

            Assert.True(third.Wait(3000));
            // The 100 ms wait checks that the final StopTimer held: count stays at 3.
            Thread.Sleep(100);
            Assert.Equal(3, Volatile.Read(ref count));
        }

        [Fact]
        public void Stop_from_another_thread_does_not_wait_for_a_running_callback()
        {
            int count = 0;
            var entered = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var timer = new SafeTimer(_ =>
            {
                Interlocked.Increment(ref count);
                entered.Set();
                release.Wait(5000);
            }, 10);

            timer.StartTimer(true);
            Assert.True(entered.Wait(3000));

            // StopTimer runs on another thread while the callback is blocked in release.Wait. Join
            // succeeding within 1000 ms shows the stop returned without waiting for that callback.
            var stopper = new Thread(timer.StopTimer);
            stopper.Start();
            var stoppedAtOnce = stopper.Join(1000);
            release.Set();

            Assert.True(stoppedAtOnce);
            Thread.Sleep(100);
            // Only the one blocked call ran, so no new tick started after the stop.
            Assert.Equal(1, Volatile.Read(ref count));
        }
    }
}
