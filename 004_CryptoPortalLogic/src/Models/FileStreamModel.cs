/*
 * Carries a stream together with a file name for it.
 */
using System.IO;

namespace CryptoPortal.Logic.Models
{
    public sealed class FileStreamModel
    {
        public Stream Stream { get; set; }
        public string FileName { get; set; }
    }
}
