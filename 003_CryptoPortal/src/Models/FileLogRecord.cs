/*
 * Plain mutable data holder for one file log entry, with an integer log type id and string fields,
 * all settable after construction.
 */
namespace CryptoPortal.Models
{
    public class FileLogRecord
    {
        public int    LogTypeId     { get; set; }
        public string Direction     { get; set; }
        public string DocNum        { get; set; }
        public string NodeName      { get; set; }
        public string UserName      { get; set; }
        public string FileName      { get; set; }
        public string LogRecDetail  { get; set; }
        public string AttId         { get; set; }
    }
}
