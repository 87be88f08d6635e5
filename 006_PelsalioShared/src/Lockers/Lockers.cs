/*
 * Factory for lock objects that share one pattern: Lock() acquires and returns an IDisposable
 * whose Dispose releases, so callers write using (locker.Lock()) { ... }. Single lockers come as a
 * no-op, a Monitor and a SpinLock. Read/write lockers expose a Read and a Write single locker.
 * These are either two supplied lockers or two views over one ReaderWriterLockSlim. Each Lock must
 * be matched by exactly one Dispose on the same thread.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Pelsalio.Shared.Lockers
{
    public static class Lockers
    {
        #region Single

        public static ISingleLocker Empty()
        {
            return new EmptyLocker();
        }

        public static ISingleLocker Monitor()
        {
            return new MonitorLocker();
        }

        public static ISingleLocker MonitorSpin()
        {
            return new SpinMonitorLocker();
        }

        private sealed class MonitorLocker : ISingleLocker
        {
            private readonly MonitorLockObject _lockObject;

            public MonitorLocker()
            {
                _lockObject = new MonitorLockObject();
            }

            /// <summary>
            /// The same disposable instance is returned on every call, so each acquire is released
            /// by one Dispose. Monitor is reentrant, so nested Lock calls on one thread need as
            /// many Disposes.
            /// </summary>
            public IDisposable Lock()
            {
                _lockObject.Enter();
                return _lockObject;
            }

            private sealed class MonitorLockObject : IDisposable
            {
                private readonly object _obj;

                public MonitorLockObject()
                {
                    _obj = new object();
                }

                public void Enter()
                {
                    System.Threading.Monitor.Enter(_obj);
                }

                public void Dispose()
                {
                    // Monitor.Exit throws SynchronizationLockException if the calling thread does
                    // not hold the lock, for example after an extra Dispose.
                    System.Threading.Monitor.Exit(_obj);
                }
            }
        }

        private sealed class SpinMonitorLocker : ISingleLocker
        {
            private readonly SpinMonitorLockObject _lockObject;

            public SpinMonitorLocker()
            {
                _lockObject = new SpinMonitorLockObject();
            }

            public IDisposable Lock()
            {
                _lockObject.Enter();
                return _lockObject;
            }

            private sealed class SpinMonitorLockObject : IDisposable
            {
                /// <summary>
                /// SpinLock is a mutable struct, so this field cannot be readonly; Enter and Exit
                /// on a readonly field would act on a copy.
                /// </summary>
                private SpinLock _obj;

                public SpinMonitorLockObject()
                {
                    _obj = new SpinLock();
                }

                public void Enter()
                {
                    var lockTaken = false;

                    // Enter is repeated until lockTaken is set. A SpinLock is not reentrant, so
                    // the same thread must not call Lock again before disposing.
                    while (!lockTaken)
                    {
                        _obj.Enter(ref lockTaken);
                    }
                }

                public void Dispose()
                {
                    _obj.Exit();
                }
            }
        }

        /// <summary>
        /// Does no synchronization at all. It fits single-threaded code paths that still take an
        /// ISingleLocker.
        /// </summary>
        private sealed class EmptyLocker : ISingleLocker
        {
            private readonly EmptyLockObject _lockObject;

            public EmptyLocker()
            {
                _lockObject = new EmptyLockObject();
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public IDisposable Lock()
            {
                // Returns one shared no-op instance, so locking allocates nothing.
                return _lockObject;
            }

            private sealed class EmptyLockObject : IDisposable
            {
                public EmptyLockObject()
                {
                }

                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                public void Dispose()
                {
                }
            }
        }

        #endregion

        #region Read/Write

        public static IReadWriteLocker ReadWriteSlim()
        {
            return new ReadWriteLockerMonitorSlim();
        }

        public static IReadWriteLocker ReadWriteEmpty()
        {
            return new ReadWriteLocker(Empty(), Empty());
        }

        /// <summary>
        /// Read and Write exclude each other only if the two lockers share state, for example the
        /// same instance passed twice. Two separate Monitor lockers guard each side on its own.
        /// </summary>
        public static IReadWriteLocker ReadWrite(ISingleLocker read, ISingleLocker write)
        {
            return new ReadWriteLocker(read, write);
        }

        private sealed class ReadWriteLocker : IReadWriteLocker
        {
            private readonly ISingleLocker _read;
            private readonly ISingleLocker _write;

            public ReadWriteLocker(ISingleLocker read, ISingleLocker write)
            {
                _read = read;
                _write = write;
            }

            public ISingleLocker Read => _read;

            public ISingleLocker Write => _write;
        }

        private sealed class ReadWriteLockerMonitorSlim : IReadWriteLocker
        {
            private readonly ISingleLocker _read;
            private readonly ISingleLocker _write;

            public ReadWriteLockerMonitorSlim()
            {
                // One ReaderWriterLockSlim backs both sides, so many readers can hold Read
                // together while Write is exclusive. Its default no-recursion policy makes
                // re-entering on the same thread throw LockRecursionException.
                var locker = new ReaderWriterLockSlim();

                _read = new ReadLocker(locker);
                _write = new WriteLocker(locker);
            }

            public ISingleLocker Read => _read;

            public ISingleLocker Write => _write;

            private sealed class ReadLocker : ISingleLocker, IDisposable
            {
                private readonly ReaderWriterLockSlim _locker;

                public ReadLocker(ReaderWriterLockSlim locker)
                {
                    _locker = locker;
                }

                public IDisposable Lock()
                {
                    _locker.EnterReadLock();
                    // The locker is its own disposable, and ReaderWriterLockSlim requires the exit
                    // to run on the thread that entered.
                    return this;
                }

                public void Dispose()
                {
                    _locker.ExitReadLock();
                }
            }

            private sealed class WriteLocker : ISingleLocker, IDisposable
            {
                private readonly ReaderWriterLockSlim _locker;

                public WriteLocker(ReaderWriterLockSlim locker)
                {
                    _locker = locker;
                }

                public IDisposable Lock()
                {
                    _locker.EnterWriteLock();
                    return this;
                }

                public void Dispose()
                {
                    _locker.ExitWriteLock();
                }
            }
        }

        #endregion
    }
}
