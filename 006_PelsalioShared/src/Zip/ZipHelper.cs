/*
 * Builds a zip archive in memory from a name-to-bytes map, and reads an archive back into such a
 * map. The one-argument overloads use the current culture's OEM code page for entry names and
 * delegate to the overloads taking an explicit encoding. They use optimal compression for packing.
 * Using the same encoding on both sides keeps non-ASCII entry names round-tripping unchanged.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Linq;

namespace Pelsalio.Shared.Zip
{
    public sealed class ZipHelper
    {
        public static byte[] ZipFiles(Dictionary<string, byte[]> files)
        {
            // The OEM code page follows the current culture, so archives made under different
            // cultures can encode names differently.
            var oemCodePage = CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
            var encoding = Encoding.GetEncoding(oemCodePage);

            var compressionLevel = CompressionLevel.Optimal;

            return ZipFiles(files, encoding, compressionLevel);
        }

        public static byte[] ZipFiles(
            Dictionary<string, byte[]> files,
            Encoding encoding,
            CompressionLevel compressionLevel)
        {
            using (var memoryStream = new MemoryStream())
            {
                // leaveOpen is true so disposing the archive, which writes the central directory,
                // does not close memoryStream. ToArray must run only after that disposal, or the
                // zip is incomplete.
                using (var archive =
                    new ZipArchive(memoryStream, ZipArchiveMode.Create, true, encoding))
                {
                    foreach (var pair in files)
                    {
                        // Keys are used as entry paths as given, so a key with "/" places the
                        // entry inside a folder.
                        var file = archive.CreateEntry(pair.Key, compressionLevel);

                        using (var entryStream = file.Open())
                        using (var streamWriter = new BinaryWriter(entryStream))
                        {
                            streamWriter.Write(pair.Value);
                        }
                    }
                }

                return memoryStream.ToArray();
            }
        }

        public static Dictionary<string, byte[]> UnzipFile(
            byte[] zipBytes)
        {
            var oemCodePage = CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
            var encoding = Encoding.GetEncoding(oemCodePage);

            return UnzipFile(zipBytes, encoding);
        }

        /// <summary>
        /// Keys are entry.FullName, with the folder part, as ZipFiles takes them. Directory entries
        /// come out as keys ending in "/" with empty contents.
        /// </summary>
        public static Dictionary<string, byte[]> UnzipFile(
            byte[] zipBytes,
            Encoding encoding)
        {
            var files = new Dictionary<string, byte[]>();

            using (var memoryStream = new MemoryStream(zipBytes))
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Read, true, encoding))
            {
                var archiveEntries = archive.Entries;

                foreach (var entry in archiveEntries)
                {
                    using (var stream = entry.Open())
                    using (var streamCopy = new MemoryStream())
                    {
                        // Each entry is read fully into memory, so the whole archive's unpacked
                        // size must fit in memory.
                        stream.CopyTo(streamCopy);

                        var fileName = entry.FullName;
                        var fileBytes = streamCopy.ToArray();

                        // Add throws ArgumentException if the archive holds two entries with the
                        // same full name.
                        files.Add(fileName, fileBytes);
                    }
                }
            }

            return files;
        }
    }
}
