/*
 * Downloads the print form of each queued document through the photon service and writes it into
 * the element's folder, with each download running as one worker of the base pool. Every item
 * queued through this class is also recorded in the shared queue cache. That cache is updated
 * under `_lockQueue`, and the item is removed from it when its download ends, whether it succeeded
 * or failed. A failed download is queued again until `TryCounter` reaches the configured limit.
 * Success sets the journal row to Downloaded and failure sets it to TransferError.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Extensions;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Services;

namespace CryptoPortal.Tasks
{
  public sealed class PrintFormTasksPool : TasksPool<PrintFormInfo>, IPrintFormTasksPool
  {
    private readonly IPhotonService _photonService;
    private readonly IDocumentFilesManager _fileService;
    /// <summary>
    /// Serialises every access to the queue cache, so that adding, removing and counting entries
    /// never interleave with one another or with enqueueing into the pool.
    /// </summary>
    private readonly object _lockQueue;

    public PrintFormTasksPool(IPhotonService photonService, IDocumentFilesManager fileService)
    {
      _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
      _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
      _lockQueue = new object();
    }

    /// <summary>
    /// Keeps only the last path segment of the name the service returns, so the file lands directly
    /// in `element.FilePath`; for example, "a/b/form.pdf" becomes "form.pdf". An empty name, "." or
    /// ".." throws, and that counts as a failed attempt.
    /// </summary>
    private static string GetPrintFormFileName(string fileName)
    {
      string name = Path.GetFileName(fileName);

      if (string.IsNullOrWhiteSpace(name) || name == "." || name == "..")
        throw new InvalidDataException($"Недопустимое имя файла печатной формы: {fileName}");

      return name;
    }

    private void RemovePrintFormFromDownloadQueue(string docUniqueId)
    {
      lock (_lockQueue)
      {
        Helpers.PrintFormsQueueFile.RemoveFromCache(docUniqueId);
      }
    }

    protected override async Task WorkAsync(IProcessingJournal processingJournal, PrintFormInfo element)
    {
      try
      {
        processingJournal.UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus.Receiving, element.DocUniqueId, "Идет прием печатной формы документа");
        string filePath = null;

        try
        {
          // A malformed id makes `Guid.Parse` throw, and that is handled like any other failed
          // attempt.
          FileStreamModel file = await _photonService.CreatePrintForm(Guid.Parse(element.DocUniqueId));
          using (file.Stream)
          {
            string printFormPath = Path.Combine(element.FilePath, GetPrintFormFileName(file.FileName));
            byte[] fileContent = await file.Stream.MapToByteArray();
            filePath = _fileService.WriteFile(printFormPath, fileContent);
          }
        }
        catch (Exception e)
        {
          // With a limit of 3, attempts 1 and 2 are queued again and attempt 3 stops. The item is
          // removed from the cache before `QueueTask` re-adds it with the incremented counter.
          element.TryCounter++;
          string message = $"Попытка №{element.TryCounter} приема печатной формы завершилась неудачей.";
          RemovePrintFormFromDownloadQueue(element.DocUniqueId);

          if (element.TryCounter < Global.Config.MaxTryGetPrintFormAttempts)
          {
            message += " Попробуем загрузить еще раз";
            QueueTask(element);
          }
          else
          {
            message += " Прекращение попыток приема данной печатной формы";
          }

          // The outer catch records TransferError for this wrapped exception and rethrows it.
          throw new Exception(message, e);
        }

        processingJournal.UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus.Downloaded, element.DocUniqueId, "Печатная форма успешно загружена");
        RemovePrintFormFromDownloadQueue(element.DocUniqueId);

        if (Global.Config.ShowDownloadedPrintForms)
        {
          processingJournal.AddJournalRow(LogTypes.Message, "Входящий", null, element.DocUniqueId, null, null, Path.GetFileName(filePath), "Печатная форма успешно загружена");
        }
      }
      catch (Exception ex)
      {
        string exceptionMessage = ex.GetFullMessage();
        processingJournal.UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus.TransferError, element.DocUniqueId, "Произошла ошибка при приеме печатной формы " + exceptionMessage);
        processingJournal.AddJournalRow(LogTypes.Error, "Входящий", null, element.DocUniqueId, null, null, null, exceptionMessage);

        // The rethrow leaves the worker task faulted, and the base pool reports it when the slot
        // is reused or while it waits for all tasks.
        throw;
      }
    }

    protected override void ShowInfoMessage(IProcessingJournal processingJournal, string message, LogTypes type = LogTypes.Message)
    {
      processingJournal.AddJournalRow(type, "Входящий", null, null, null, null, null, message);
    }

    /// <summary>
    /// Adding to the cache and to the pool under one lock keeps the two queues in step.
    /// </summary>
    public override void QueueTask(PrintFormInfo printFormInfo)
    {
      lock (_lockQueue)
      {
        Helpers.PrintFormsQueueFile.AddToCache(printFormInfo);
        base.QueueTask(printFormInfo);
      }
    }

    public int GetPrintFormsCount()
    {
      lock (_lockQueue)
      {
        return Helpers.PrintFormsQueueFile.Cache.PrintForms.Count;
      }
    }

    /// <summary>
    /// Items are read from the file only when the cache is empty, so nothing is queued twice.
    /// `base.QueueTask` is used because these items already sit in the cache.
    /// </summary>
    public void LoadPrintForms()
    {
      lock (_lockQueue)
      {
        if (Helpers.PrintFormsQueueFile.Cache.PrintForms.Count == 0)
        {
          Helpers.PrintFormsQueueFile.UpdateCacheFromFile();

          foreach (PrintFormInfo printFormInfo in Helpers.PrintFormsQueueFile.Cache.PrintForms)
          {
            base.QueueTask(printFormInfo);
          }
        }
      }
    }

    /// <summary>
    /// `FinishWithClear` drops items still pending in the pool without removing them from the
    /// cache.
    /// </summary>
    public void Stop(IProcessingJournal processingJournal)
    {
      if (Tasks?.Any(x => x != null) == true)
      {
        FinishWithClear();
        WaitAllTasks(processingJournal);
      }
    }
  }
}
