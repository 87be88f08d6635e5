/*
 * Packs file lists into zip bytes and unpacks zip bytes into name-and-data lists through
 * GetEntries. That helper also drives two content checks on archive layout and a recursive
 * flattening of nested archives. Encrypted entries are never decrypted. They appear with empty
 * data, so checks on their content fail and nested encrypted zips are kept as plain entries. A
 * null or empty archive yields an empty list.
 */
using CryptoPortal.Logic.Models;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CryptoPortal.Logic.Extensions
{
    /// <summary>
    ///     Класс с методами расширения для архивирования/разархивирования zip-архивов
    /// </summary>
    public static class ZipExtensions
    {
        private const int ArchiveNestingAmount = 3; // Максимально допустимая глубина вложенности архивов
        /// <summary>
        ///     Заархивировать список файлов
        /// </summary>
        /// <param name="dataToZip">Список файлов, которые будут заархивированы</param>
        /// <param name="compressionRatio">Степень компрессии</param>
        public static byte[] Zip(this ArrayList dataToZip, int compressionRatio)
        {
            using (var originalFileStream = new MemoryStream())
            {
                using (var outputStream = new ZipOutputStream(originalFileStream))
                {
                    outputStream.SetLevel(compressionRatio);
                    // Entries are written without Zip64 extensions. The compression level is the
                    // SharpZipLib level, 0 (store) to 9 (best).
                    outputStream.UseZip64 = UseZip64.Off;

                    // Every item must be a CpFileData, or the foreach cast throws
                    // InvalidCastException.
                    foreach (CpFileData fData in dataToZip)
                    {
                        var zipEntry = new ZipEntry(fData.Name) { IsUnicodeText = true, DateTime = DateTime.Now };
                        zipEntry.DateTime = DateTime.Now;
                        outputStream.PutNextEntry(zipEntry);
                        outputStream.Write(fData.Data, 0, fData.Data.Length);
                    }

                    // Finish writes the central directory, so it must run before the bytes are
                    // copied out.
                    outputStream.Finish();
                    var zipData = new byte[originalFileStream.Length];
                    // GetBuffer can be longer than the written data, so only Length bytes are
                    // copied.
                    Array.Copy(originalFileStream.GetBuffer(), zipData, zipData.Length);
                    return zipData;
                }
            }
        }

        /// <summary>
        ///     Разархивировать архив в список файлов
        /// </summary>
        /// <param name="dataToUnzip"></param>
        public static List<CpFileData> Unzip(this byte[] dataToUnzip)
        {
            return GetEntries(dataToUnzip);
        }

        /// <summary>
        /// Проверка, является ли архив отчетностью для реорганизации КО. В архиве есть DOC(X) и вложенный ZIP с XLS(X).
        /// </summary>
        /// <param name="archiveBytes">Контент архива</param>
        public static bool IsFileConsistentReporting(this byte[] archiveBytes)
        {
            // All three parts must be present. Only the first .zip entry is opened, and it must
            // contain an .xls or .xlsx file.
            var files = GetEntries(archiveBytes);

            var doc = GetFileEndsWith(files, ".doc", ".docx");
            if (doc == null)
                return false;
            var zip = GetFileEndsWith(files, ".zip");
            if (zip == null)
                return false;

            var zipEntries = GetEntries(zip.Data);
            var xls = GetFileEndsWith(zipEntries, ".xls", ".xlsx");
            if (xls == null)
                return false;

            return true;
        }

        /// <summary>
        /// Проверка, является ли архив отчетностью для Банка России. В архиве есть HTML и XML.
        /// </summary>
        /// <param name="archiveBytes"></param>
        public static bool IsZipContainsHtmlPlusXml(this byte[] archiveBytes)
        {
            var files = GetEntries(archiveBytes);
            // Both extensions are checked because ".html" does not end with ".htm". Only top-level
            // entries are searched.
            var html1 = GetFileEndsWith(files, ".htm");
            var html2 = GetFileEndsWith(files, ".html");
            var html = html1 ?? html2;
            var xml = GetFileEndsWith(files, ".xml");
            return html != null && xml != null;
        }

        /// <summary>
        ///     Извлечение всех файлов из архива (в т.ч. из вложенных архивов)
        /// </summary>
        /// <param name="archive">Архив</param>
        /// <param name="entries">Список всех записей (файлов) вложенных архивов</param>
        /// <param name="archiveNestingCounter">Счетчик уровня вложенности архива</param>
        public static List<CpFileData> GetAllArchiveEntriesRecurse(this byte[] archive, List<CpFileData> entries, int archiveNestingCounter)
        {
            if (entries == null) entries = new List<CpFileData>();

            var unzippedList = GetEntries(archive);

            foreach (var file in unzippedList)
            {
                // Nested non-empty .zip entries are expanded in place of themselves while the
                // counter is at most 3. Starting from 0, zips found at counters 0 to 3 are opened.
                // A zip found at counter 4 is added as a plain file. Results accumulate in the
                // shared list, and a null list is replaced by a new one.
                if (file.Data.Length != 0 && file.Name.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase) && (archiveNestingCounter <= ArchiveNestingAmount))
                    GetAllArchiveEntriesRecurse(file.Data, entries, archiveNestingCounter + 1);
                else
                    entries.Add(new CpFileData(file.Name, file.Data));
            }

            return entries;
        }

        private static CpFileData GetFileEndsWith(this List<CpFileData> files, params string[] substrings)
        {
            // Returns the first match in archive order, ignoring case, or null if none matches.
            var result = files.FirstOrDefault(entry => substrings.Any(substring => entry.Name.EndsWith(substring, StringComparison.InvariantCultureIgnoreCase)));
            return result;
        }

        private static List<CpFileData> GetEntries(byte[] bytes)
        {
            var entries = new List<CpFileData>();

            if (bytes == null || bytes.Length == 0)
                return entries;

            using (var zipFile = new ZipFile(new MemoryStream(bytes)))
            {
                foreach (ZipEntry entry in zipFile)
                {
                    // Encrypted entries keep their name but get an empty array in place of their
                    // content.
                    if (entry.IsCrypted)
                    {
                        entries.Add(new CpFileData(entry.Name, new byte[] { }));
                    }
                    else
                    {
                        using (var stream = new MemoryStream())
                        {
                            using (var entryStream = zipFile.GetInputStream(entry))
                            {
                                entryStream.CopyTo(stream);
                            }
                            // Each entry is copied into a separate array, so the results do not
                            // depend on the ZipFile after it is disposed.
                            entries.Add(new CpFileData(entry.Name, stream.ToArray()));
                        }
                    }
                }
            }

            return entries;
        }
    }
}
