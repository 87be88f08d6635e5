/*
 * Runs queued elements of type T through a fixed number of worker slots, driven by one background
 * loop. `QueueTask` enqueues an element and wakes the loop through `_queueNextStep`. On each
 * wake-up the loop dequeues one element, puts it into a free slot (blocking while all slots are
 * busy) and signals itself again until the queue is empty. `Start` creates the events and the slot
 * array, so it must run before `QueueTask` or `Finish`. `Finish` marks the input complete; once
 * the queue drains, the loop waits for its workers and sets `_isQueueFinish`, and a cancellation
 * leads to the same exit. Subclasses supply `WorkAsync`, and `ShowInfoMessage` does nothing unless
 * a subclass overrides it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Extensions;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Tasks
{
  public abstract class TasksPool<T> : ITasksPool<T>, ITaskPoolManager
  {
    private ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
    private AutoResetEvent _queueNextStep;
    private AutoResetEvent _isQueueFinish;
    /// <summary>
    /// Set by `Finish` to mean no more input is expected, so an empty queue ends the loop instead
    /// of leaving it waiting.
    /// </summary>
    private bool _queueIsFull;
    private CancellationToken _cancellationToken;
    private Task _queueTask;

    /// <summary>
    /// Holds one slot per worker. A null slot has never been used, and a finished task stays in its
    /// slot until the slot is reused.
    /// </summary>
    protected Task[] Tasks;

    protected abstract Task WorkAsync(IProcessingJournal processingJournal, T element);

    private int GetFreeTask()
    {
      // A null slot is taken first; for example, with poolSize 3 and slots [t, null, null] the
      // result is 1.
      if (Tasks.Contains(null))
      {
        for (int i = 0; i < Tasks.Length; i++)
        {
          if (Tasks[i] == null)
            return i;
        }
      }

      // All slots are taken, so this blocks until a worker finishes and reuses its slot. WaitAny
      // also returns faulted tasks; SetElementInTask reports their exceptions.
      return Task.WaitAny(Tasks);
    }

    private void SetElementInTask(IProcessingJournal processingJournal, T element)
    {
      int taskId = GetFreeTask();
      // The finished task in the chosen slot is checked for a fault before it is replaced, so its
      // error is logged before its reference is lost.
      if (Tasks[taskId]?.IsFaulted == true)
        ShowInfoMessage(processingJournal, "Ошибка в задаче обработки документов: " + Tasks[taskId].Exception?.InnerException, LogTypes.Error);
      Tasks[taskId] = Task.Run(async () => await WorkAsync(processingJournal, element), _cancellationToken);
    }

    private void QueueProcess(object state)
    {
      var processingJournal = (IProcessingJournal)state;

      while (true)
      {
        try
        {
          if (_cancellationToken.IsCancellationRequested)
          {
            ShowInfoMessage(processingJournal, "Прерываем обработку документов", LogTypes.Message);
            WaitAllTasks(processingJournal);
            _isQueueFinish.Set();
            return;
          }

          // Cancellation is checked only at the top of each pass, so it takes effect after the
          // next signal arrives.
          _queueNextStep.WaitOne();

          if (_queue.Count > 0)
          {
            if (_queue.TryDequeue(out var element))
            {
              SetElementInTask(processingJournal, element);
            }

            // Signalling again lets the remaining items run without a new enqueue. When the queue
            // is empty, no signal is sent and the loop sleeps until `QueueTask` or `Finish`.
            _queueNextStep.Set();
          }
          else if (_queue.Count == 0 && _queueIsFull)
          {
            WaitAllTasks(processingJournal);
            _isQueueFinish.Set();
            return;
          }
        }
        catch (Exception e)
        {
          // The error is logged and the loop continues with the next pass.
          ShowInfoMessage(processingJournal, "Ошибка в очереди обработки документов: " + e.Message + "\r\n" + e.StackTrace, LogTypes.Error);
        }
      }
    }

    public void Start(int poolSize, IProcessingJournal processingJournal, CancellationToken cancellationToken)
    {
      _queue = new ConcurrentQueue<T>();
      _cancellationToken = cancellationToken;
      _queueIsFull = false;
      _queueNextStep = new AutoResetEvent(false);
      _isQueueFinish = new AutoResetEvent(true);
      Tasks = new Task[poolSize];
      // Started without the token: the loop itself sees a cancellation and signals the finish.
      _queueTask = Task.Factory.StartNew(QueueProcess, processingJournal);
    }

    public virtual void QueueTask(T task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      _queue.Enqueue(task);
      // Resetting the event makes a later `Finish` wait for this new element as well.
      _isQueueFinish.Reset();
      _queueNextStep.Set();
    }

    public void Finish()
    {
      _queueIsFull = true;
      _queueNextStep.Set();
      // Returns when the loop signals the end of its workers, or at once if the loop has already
      // exited, so a stop never blocks on an empty or cancelled pool.
      WaitHandle.WaitAny(new[] { _isQueueFinish, ((IAsyncResult)_queueTask).AsyncWaitHandle });
      // After the wait, a cancelled token reaches the caller as OperationCanceledException.
      _cancellationToken.ThrowIfCancellationRequested();
    }

    protected void FinishWithClear()
    {
      _queue.Clear();
      Finish();
    }

    /// <summary>
    /// Each running task gets up to 10 seconds. A false result makes the caller try again, and a
    /// faulted task makes `Wait` throw AggregateException.
    /// </summary>
    private bool WaitWithNull()
    {
      foreach (var task in Tasks)
      {
        if (task != null && !task.IsCompleted && !task.Wait(10_000))
          return false;
      }

      return true;
    }

    private bool TryWaitAllAfterException()
    {
      // Up to 35 rounds of 10 seconds each, about 350 seconds in all, wait only on tasks that are
      // still running. Exceptions from faulted tasks are ignored here.
      for (int i = 0; i < 35; i++)
      {
        try
        {
          if (Task.WaitAll(Tasks.Where(task => task != null).Where(task => !(task.IsCompleted || task.IsFaulted || task.IsCanceled)).ToArray(), TimeSpan.FromSeconds(10)))
            return true;
        }
        catch (Exception)
        {
          //ignored
        }
      }

      return false;
    }

    protected void WaitAllTasks(IProcessingJournal processingJournal)
    {
      try
      {
        // `Task.WaitAll` rejects null elements, so a pool with unused slots goes through
        // `WaitWithNull`. Either path throws AggregateException if a task faulted.
        if (!Tasks.Contains(null))
        {
          while (!Task.WaitAll(Tasks, 1000)) ;
        }
        else
        {
          while (!WaitWithNull()) ;
        }
      }
      catch (AggregateException)
      {
        HandleAllExceptionsInPool(processingJournal);
      }
    }

    private void HandleAllExceptionsInPool(IProcessingJournal processingJournal)
    {
      StringBuilder stringBuilder = new StringBuilder();

      stringBuilder.AppendLine("В одной или нескольких задачах произошла ошибка. Задачи находятся в следующих состояниях:");

      for (int i = 0; i < Tasks.Length; i++)
      {
        stringBuilder.AppendFormat("\r\nTasks[{0}].Status = {1}", i, Tasks[i]?.Status.ToString());
      }

      stringBuilder.AppendLine("\r\nБудет произведена попытка дождаться завершения работающих задач.");

      if (!TryWaitAllAfterException())
      {
        stringBuilder.AppendLine("\r\n\r\nНе удалось дождаться завершения работающих задач. Обратитесь в поддержку для решения проблемы.");
      }

      // Gathers the inner exceptions of every faulted task into the one error message.
      foreach (var exception in Tasks.Where(x => x != null && x.IsFaulted).SelectMany(x => x.Exception?.InnerExceptions ?? Enumerable.Empty<Exception>()))
      {
        stringBuilder.AppendFormat("\r\n\r\nОшибка:{0}", exception);
      }

      ShowInfoMessage(processingJournal, stringBuilder.ToString(), LogTypes.Error);
    }

    protected virtual void ShowInfoMessage(IProcessingJournal processingJournal, string message, LogTypes type = LogTypes.Message)
    {
    }
  }
}
