/*
 * Creates two Processor instances, one fed by the income searcher and task pool and one by the
 * outcome pair, both sharing the main form. It then attaches stop callbacks that open and close
 * the form's wait indicator. Initialize must run after construction, or both processor properties
 * stay null. All four callbacks take the same lock, so wait-indicator changes from the two
 * processors never interleave.
 */
using CryptoPortal.Enums;
using CryptoPortal.Logic.NewDocumentsSearcher;
using CryptoPortal.Tasks;
using System;

namespace CryptoPortal
{
    public class CryptoPortalProcessors
    {
        private readonly NewIncomeDocumentsSearcher _newIncomeDocumentsSearcher;
        private readonly IncomeDocumentTasksPool _incomeDocumentTasksPool;
        private readonly NewOutcomeDocumentsSearcher _newOutcomeDocumentsSearcher;
        private readonly OutcomeDocumentTasksPool _outcomeDocumentTasksPool;
        /// <summary>
        /// A single lock shared by every stop callback of both processors.
        /// </summary>
        private readonly object _lockObject;

        /// <summary>
        /// These remain null until Initialize assigns them.
        /// </summary>
        public Processor IncomeProcessor { get; private set; }
        public Processor OutcomeProcessor { get; private set; }

        /// <summary>
        /// Every dependency is required, and a null argument throws ArgumentNullException naming
        /// that parameter.
        /// </summary>
        public CryptoPortalProcessors(NewIncomeDocumentsSearcher newIncomeDocumentsSearcher,
                                        IncomeDocumentTasksPool incomeDocumentTasksPool,
                                        NewOutcomeDocumentsSearcher newOutcomeDocumentsSearcher,
                                        OutcomeDocumentTasksPool outcomeDocumentTasksPool)
        {
            _newIncomeDocumentsSearcher = newIncomeDocumentsSearcher ?? throw new ArgumentNullException(nameof(newIncomeDocumentsSearcher));
            _incomeDocumentTasksPool = incomeDocumentTasksPool ?? throw new ArgumentNullException(nameof(incomeDocumentTasksPool));
            _newOutcomeDocumentsSearcher = newOutcomeDocumentsSearcher ?? throw new ArgumentNullException(nameof(newOutcomeDocumentsSearcher));
            _outcomeDocumentTasksPool = outcomeDocumentTasksPool ?? throw new ArgumentNullException(nameof(outcomeDocumentTasksPool));
            _lockObject = new object();
        }

        public void Initialize(frmMain frmMain)
        {
            // Each direction label given here is what the stop callbacks later compare their
            // argument against.
            IncomeProcessor = new Processor("Входящий", _incomeDocumentTasksPool, _newIncomeDocumentsSearcher, frmMain);
            OutcomeProcessor = new Processor("Исходящий", _outcomeDocumentTasksPool, _newOutcomeDocumentsSearcher, frmMain);

            // A stopping processor shows the wait indicator with a shared message.
            IncomeProcessor.ProcessStopping = () =>
            {
                lock (_lockObject)
                {
                    frmMain.Wait("Выполняется остановка потока...");
                }
            };

            OutcomeProcessor.ProcessStopping = () =>
            {
                lock (_lockObject)
                {
                    frmMain.Wait("Выполняется остановка потока...");
                }
            };

            // The indicator closes unless the other processor is still Stopping. For example, if
            // the income processor stops while the outcome one is Stopping, no branch fires and
            // the wait stays until the outcome processor stops too.
            IncomeProcessor.ProcessStopped = (direction) =>
            {
                lock (_lockObject)
                {
                    if (direction == "Входящий" && OutcomeProcessor.State != ProcessorState.Stopping)
                    {
                        frmMain.EndWait();
                    }

                    if (direction == "Исходящий" && IncomeProcessor.State != ProcessorState.Stopping)
                    {
                        frmMain.EndWait();
                    }

                    if (IncomeProcessor.State == ProcessorState.Stopped &&
                        OutcomeProcessor.State == ProcessorState.Stopped)
                    {
                        frmMain.EndWait();
                    }
                }
            };

            // This uses the same checks as the income handler, so the outcome does not depend on
            // which processor raised the callback.
            OutcomeProcessor.ProcessStopped = (direction) =>
            {
                lock (_lockObject)
                {
                    if (direction == "Входящий" && OutcomeProcessor.State != ProcessorState.Stopping)
                    {
                        frmMain.EndWait();
                    }

                    if (direction == "Исходящий" && IncomeProcessor.State != ProcessorState.Stopping)
                    {
                        frmMain.EndWait();
                    }

                    if (IncomeProcessor.State == ProcessorState.Stopped &&
                        OutcomeProcessor.State == ProcessorState.Stopped)
                    {
                        frmMain.EndWait();
                    }
                }
            };
        }

    }
}
