/*
 * Compares two streams or files by MD5 digest, parses delimited text from a byte array, re-encodes
 * a text stream into another encoding, and does simple directory housekeeping. The methods are
 * independent and share no state. Each works synchronously on the caller's streams or paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pelsalio.Shared
{
    public static class DataProcessing
    {
        /// <summary>
        /// Each stream is hashed from its current position to its end, so both are left at their
        /// end and a partly read stream is compared only on its remaining bytes.
        /// </summary>
        public static bool CompareHash(Stream fs1, Stream fs2)
        {
            var md5 = MD5.Create();

            var firstData = md5.ComputeHash(fs1);
            var secondData = md5.ComputeHash(fs2);

            // BitConverter.ToString gives dash-separated hex, so equal digests always give equal
            // strings.
            var firstHash = BitConverter.ToString(firstData);
            var secondHash = BitConverter.ToString(secondData);

            return firstHash == secondHash;
        }

        /// <summary>
        /// Both files are opened read-only with FileShare.Read, so other readers can open them at
        /// the same time. A missing file throws before any hashing.
        /// </summary>
        public static bool CompareHash(FileInfo first, FileInfo second)
        {
            using (var fs1 = new FileStream(first.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var fs2 = new FileStream(second.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                return CompareHash(fs1, fs2);
        }

        /// <summary>
        /// Lines are split on the delimiter alone, with no quote handling. For example, with ';'
        /// the line a;"b;c" gives three values. An empty line gives a one-element array holding an
        /// empty string.
        /// </summary>
        public static List<string[]> ReadCsv(byte[] data, Encoding encoding, char delimiter)
        {
            var list = new List<string[]>();
            var stream = new MemoryStream(data);

            using (var reader = new StreamReader(stream, encoding))
            {
                while (!reader.EndOfStream)
                {
                    var readLine = reader.ReadLine();
                    if (readLine != null)
                    {
                        var values = readLine.Split(delimiter);
                        list.Add(values);
                    }
                }
            }

            return list;
        }

        //В случае замены кодировки обязательно FileStream нужно открывать с уровнем доступа FileAccess.ReadWrite
        public static void ConvertFileEncoding(Stream sourceStream, Stream destStream, Encoding sourceEncoding, Encoding destEncoding)
        {
            // The false argument turns off byte-order-mark detection, so sourceEncoding is always
            // used as given. Disposing the reader and writer also closes both streams.
            using (var sr = new StreamReader(sourceStream, sourceEncoding, false))
            using (var sw = new StreamWriter(destStream, destEncoding))
            {
                int count;
                const int bufferSize = 128 * 1024;
                var buffer = new char[bufferSize];
                // ReadBlock returns 0 only at the end of the source, so the loop copies every
                // character in blocks of up to 128K chars.
                while ((count = sr.ReadBlock(buffer, 0, buffer.Length)) > 0)
                    sw.Write(buffer, 0, count);
            }
        }

        public static void CreateDirectoryIfNotExists(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Only files directly in the directory are deleted. Subdirectories and their contents
        /// stay, and a missing directory is a no-op.
        /// </summary>
        public static void CleanDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            var files = Directory.GetFiles(path);

            foreach (var file in files)
            {
                File.Delete(file);
            }
        }
    }
}
