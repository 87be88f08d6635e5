/*
 * Runs one document-search pass for an incoming or outgoing direction on a background task and
 * journals its start, end and errors. State changes are signalled through ControlTrigger, and
 * countdown changes through ControlTimeTrigger. With EnableAuto, the timer decrements CurrentTime
 * on each tick; at zero, TimerTick waits for the current pass and calls Start again unless a stop
 * was requested. Stop cancels the pass's token; the pass then finishes in its finally block by
 * setting Stopped and calling ProcessStopped.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Enums;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.NewDocumentsSearcher;
using TorveFen.Threading;

namespace CryptoPortal
{
    public class Processor
    {
        private readonly string _direction;

        private readonly ITaskPoolManager _tasksPoolManager;
        private readonly INewDocumentsSearcher _newDocumentsSearcher;
        private readonly IProcessingJournal _processingJournal;


        /// <summary>
        /// Guarded by _lockObject so only one pass can be running at a time; only the pass clears
        /// it when it ends, so a Start while a stopped pass is still ending is refused.
        /// </summary>
        private volatile bool _isBusy;

        /// <summary>
        /// The current pass. TimerTick waits on it before starting the next one.
        /// </summary>
        private Task _processorTask;
        private SafeTimer _timer;
        private CancellationTokenSource _cts;

        public readonly string Name;
        public readonly AutoResetEvent ControlTrigger;
        public readonly AutoResetEvent ControlTimeTrigger;
        public volatile ProcessorState State;
        /// <summary>
        /// Ticks left before the next automatic pass; Start sets it to Global.Config.Interval.
        /// </summary>
        public volatile int CurrentTime;
        /// <summary>
        /// Both callbacks are invoked directly, so they have to be assigned before Stop is called
        /// or a pass ends in the Stopped state.
        /// </summary>
        public Action ProcessStopping;
        public Action<string> ProcessStopped;

        private readonly object _lockObject = new object();

        public Processor(string direction, ITaskPoolManager tasksPoolManager,
            INewDocumentsSearcher newDocumentsSearcher, IProcessingJournal processingJournal)
        {
            _direction = direction ?? throw new ArgumentNullException(nameof(direction));

            _tasksPoolManager = tasksPoolManager ?? throw new ArgumentNullException(nameof(tasksPoolManager));
            _newDocumentsSearcher = newDocumentsSearcher ?? throw new ArgumentNullException(nameof(newDocumentsSearcher));
            _processingJournal = processingJournal ?? throw new ArgumentNullException(nameof(processingJournal));

            // Created here so that Stop can cancel and the timer can exist before the first Start.
            _cts = new CancellationTokenSource();
            _timer = new SafeTimer(TimerTick, 1000);

            // "Входящий" selects the incoming label; any other direction gets the outgoing label.
            Name = direction == "Входящий" ? "Обработка входящих" : "Обработка исходящих";

            State = ProcessorState.Stopped;
            ControlTrigger = new AutoResetEvent(false);
            ControlTimeTrigger = new AutoResetEvent(false);
        }

        public void Start()
        {
            // An outgoing pass is refused and journaled when no user certificate serial is
            // configured.
            if (_direction == "Исходящий" && string.IsNullOrWhiteSpace(Global.Config.LkUserCertificateSerial))
            {
                _processingJournal.AddJournalRow(LogTypes.MsgError, _direction, null, null, null,
                        null, null, "Сертификат пользователя не задан - исходящий документооборот невозможен");
                return;
            }

            if (Global.Config.EnableAuto && _timer == null)
                _timer = new SafeTimer(TimerTick, 1000);

            lock (_lockObject)
            {
                // Disable re-call to thread cascade
                if (_isBusy) return;
                _isBusy = true;
            }

            // A fresh source for each pass, so a cancellation from an earlier Stop does not carry
            // into this one.
            _cts = new CancellationTokenSource();

            _processorTask = Task.Run(async () =>
            {
                State = ProcessorState.Started;
                ControlTrigger.Set();

                try
                {
                    if (Global.Config.Sed2Organizations.Any())
                    {
                        _processingJournal.AddJournalRow(LogTypes.Info, _direction, null, null, null,
                            null, null, "Начало операции \"" + Name + "\"");
                        await _newDocumentsSearcher.Search(Global.Config.TaskProcessMax, _tasksPoolManager,
                            _processingJournal,
                            new NewDocumentsSearcherOptions
                            {
                                Sed2Organizations = Global.Config.Sed2Organizations,
                            },
                            _cts.Token);
                        _processingJournal.AddJournalRow(LogTypes.Info, _direction, null, null, null, 
                            null, null, "Завершение операции \"" + Name + "\"");

                    }
                    else
                        _processingJournal.AddJournalRow(LogTypes.MsgError, _direction, null,
                            null, null, null, null, "Необходимо настроить хотя бы одного участника ЭДО");
                }
                catch (Exception ex)
                {
                    _processingJournal.AddJournalRow(LogTypes.Error, _direction, null,
                        null, null, null, null, Name + ". Ошибка: " + ex);
                }
                finally
                {
                    // The pass ends in Waiting only when auto mode is on and no cancellation was
                    // requested; otherwise it ends in Stopped and reports its direction through
                    // ProcessStopped.
                    if (Global.Config.EnableAuto && !_cts.Token.IsCancellationRequested)
                    {
                        State = ProcessorState.Waiting;
                    }
                    else
                    {
                        State = ProcessorState.Stopped;
                        ProcessStopped(_direction);
                    }

                    lock (_lockObject)
                    {
                        // Cleared before the final signal, so a listener reacting to the signal
                        // can start a new pass at once.
                        _isBusy = false;
                    }

                    ControlTrigger.Set();
                }
            });


            // The countdown starts while the pass is still running. If it reaches zero first,
            // TimerTick blocks on _processorTask. A Start refused by _isBusy returns before this
            // point and does not restart the timer.
            if (Global.Config.EnableAuto)
            {
                CurrentTime = Global.Config.Interval;
                _timer.StartTimer(true);
            }
        }

        public void Stop()
        {
            if (_isBusy)
            {
                ProcessStopping();
                // Becomes Stopped only when the pass's finally block runs after it sees the
                // cancellation.
                State = ProcessorState.Stopping;
            }

            if (Global.Config.EnableAuto)
            {
                _timer.StopTimer();
                CurrentTime = 0;
                ControlTimeTrigger.Set();

                // A waiting processor has no pass running to finish the transition, so it is moved
                // to Stopped here.
                if (State == ProcessorState.Waiting)
                {
                    State = ProcessorState.Stopped;
                    ControlTrigger.Set();
                }
            }

            _cts.Cancel();
        }

        /// <summary>
        /// With Interval 60, ticks decrement CurrentTime from 60 to 0 and signal each change; the
        /// next tick stops the timer, waits for the pass and calls Start unless cancelled.
        /// Exceptions are journaled instead of being passed back to the timer.
        /// </summary>
        private void TimerTick(object state)
        {
            try
            {
                if (CurrentTime == 0)
                {
                    _timer.StopTimer();
                    _processorTask.Wait();

                    if (!_cts.Token.IsCancellationRequested)
                        Start();
                }
                else
                {
                    CurrentTime -= 1;
                    ControlTimeTrigger.Set();
                }
            }
            catch (Exception ex)
            {
                _processingJournal.AddJournalRow(LogTypes.Error, _direction, null,
                    null, null, null, null, "При работе потока произошла критическая ошибка. \r\n" + ex);
            }
        }
    }
}
