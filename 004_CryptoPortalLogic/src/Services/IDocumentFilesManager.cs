/*
 * Declares operations on document files: checking outgoing file names, renaming to temporary
 * names, reading and writing content, storing sent or failed outgoing documents, and listing files
 * to send.
 */
using System;
using System.IO.Abstractions;
using CryptoPortal.Logic.Models.Sed2;

namespace CryptoPortal.Logic.Services
{
    /// <summary>
    /// Работа с файлами документов
    /// </summary>
    public interface IDocumentFilesManager
    {
        /// <summary>
        /// Проверка имени исходящего файла
        /// </summary>
        /// <returns>Список ошибок, пустой если имя допустимо</returns>
        string[] ValidateOutcomeDocumentFileName(string fileName);
        string RenameFileToTmp(string fileFullName);
        byte[] GetFileContent(string fileFullName);
        string SaveFailedOutcomeDocument(string fileFullName, string tmpFileFullName, Exception ex = null);
        void SaveOutcomeDocumentErroredEdtArchive(string fileFullName, byte[] edtArchive);
        string CreateMissedSubdirectories(string directoryName, string subdirectoriesName);
        string WriteFile(string fileFullName, byte[] content);
        string GenerateFileFullName(string fileFullName);
        System.IO.FileInfo SaveOutcomeDocument(string sendingFileFullName, string sentFileFullName);
        /// <summary>
        /// Results come through an out array. The outcome searcher queues each returned file as a
        /// task and journals any exception thrown here.
        /// </summary>
        void GettingFilesForSending(ISed2ClientWorkInfo clientWorkInfo, out IFileInfo[] fileInfos);
    }
}
