/*
 * Journal that the processors write rows into, optionally mirrored into a document journal, plus
 * print-form rows and their updates. Every parameter has a default, and the direction defaults to
 * INCOME, so outgoing callers pass OUTCOME explicitly.
 */
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic
{
    public interface IProcessingJournal
    {
        /// <summary>
        /// The positional order is docId then docNum; DocumentJobProcessor passes null as docId and
        /// the job id as docNum for its Attention row.
        /// </summary>
        void AddJournalRow(LogTypes logTypeId = LogTypes.Info, string direction = DirectionTypes.INCOME,
            string docId = null, string docNum = null, string nodeName = null, string userName = null, string fileName = null,
            string logRecDetail = null, string attId = null, bool addToDocJournal = false, IExtendedTimedLogger extLogger = null);

        /// <summary>
        /// Same parameters as AddJournalRow; the outgoing processors use it for rows tied to a
        /// document and pass the service document id as docNum.
        /// </summary>
        void AddJournalRowDocInfo(LogTypes logTypeId = LogTypes.Info, string direction = DirectionTypes.INCOME,
            string docId = null, string docNum = null, string nodeName = null, string userName = null, string fileName = null,
            string logRecDetail = null, string attId = null, bool addToDocJournal = false, IExtendedTimedLogger extLogger = null);

        void UpdateDocJournalRow(DocStatus docStatus, string regNumber, string infoStatus);

        void AddPrintFormToGridAndDb(string docId = null, string printFormId = null, string clientName = null,
            string userName = null, string docFileName = null, string printFormFileName = null,
            string logRecDetail = null, int status = 0, int tryRemain = 0);

        void UpdatePrintFormJournalRowAndDb(PrintFormDownloadStatus printFormDownloadStatus, string regNumber, string statusText);
    }
}
