using Pelsalio;
using CryptoPortal.Logic.Exceptions;
using CryptoPortal.Logic.Helpers;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO.Abstractions;

namespace CryptoPortal.Logic.Services
{
    public class DocumentFilesManager : IDocumentFilesManager
    {
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;
        private readonly IExtendedLogSettings _extendedLogSettings;
        private readonly object _locker = new object();

        public DocumentFilesManager(IFileSystem fileSystem, ILogger logger, IExtendedLogSettings extendedLogSettings)
        {
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _extendedLogSettings = extendedLogSettings ?? throw new ArgumentNullException(nameof(extendedLogSettings));
        }

        /// <summary>
        /// Creates each missing level of a backslash-separated subpath under directoryName and
        /// returns the combined path; a blank subpath returns directoryName unchanged.
        /// </summary>
        public string CreateMissedSubdirectories(string directoryName, string subdirectoriesName)
        {
            if (string.IsNullOrWhiteSpace(subdirectoriesName))
                return directoryName;

            var joinedDir = new DirectoryInfo(Path.Combine(directoryName, subdirectoriesName));

            if (!joinedDir.Exists)
            {
                // Each part is created under the path built so far, so "a\b" makes "a" first and
                // then "a\b" inside it.
                foreach (var subDirName in subdirectoriesName.Split('\\'))
                {
                    var subDir = new DirectoryInfo(Path.Combine(directoryName, subDirName));
                    if (!subDir.Exists)
                    {
                        var dir = new DirectoryInfo(directoryName);
                        dir.CreateSubdirectory(subDirName);
                    }
                    directoryName = Path.Combine(directoryName, subDirName);
                }
            }
            else
            {
                directoryName = Path.Combine(directoryName, subdirectoriesName);
            }
            return directoryName;
        }


        /// <summary>
        /// Преобразовывает полное имя файла в полное имя несуществующего файла, 
        /// точно для нового файла с таким именем не существуют. 
        /// Если файл существует, в конец имени добавляется порядковый номер.
        /// </summary>
        ///<param name="fileFullName">Полное имя файла</param>
        ///<returns>Новое полное имя файла</returns>
        public string GenerateFileFullName(string fileFullName)
        {
            // Quotes are stripped before trimming so the length limits apply to the name actually
            // used.
            fileFullName = FixLengthFileName(fileFullName.Replace("\"", string.Empty));
            var file = new FileInfo(fileFullName);
            return file.Exists ? GenerateNewOutputFileName(fileFullName).FullName : fileFullName;
        }

        /// <summary>
        /// Рекурсивно создает директорию с необходимыми поддиректориями.
        /// Если файл существует, в конец имени добавляется порядковый номер.
        /// В ином случае добавляет файл по необходимому пути.
        /// </summary>
        /// <param name="fileFullName">Полное название файла (включая путь)</param>
        /// <param name="content">Контент файла</param>
        /// <returns>путь к файлу</returns>
        public string WriteFile(string fileFullName, byte[] content)
        {
            //Обрезаем длину имени файла
            fileFullName = FixLengthFileName(fileFullName.Replace("\"", string.Empty));
            var fileInfo = new FileInfo(fileFullName);
            //создание директории
            var outputDirName = Path.GetDirectoryName(fileFullName);
            if (outputDirName == null) throw new DirectoryNotFoundException("Невозможно получить директорию для файла: " + fileFullName);
            if (!Directory.Exists(outputDirName))
                Directory.CreateDirectory(outputDirName);

            //Записываем файл
            lock(_locker)
            {
                // The existence check and the write share one lock so two callers in this instance
                // cannot pick the same free name.
                if (fileInfo.Exists)
                    fileInfo = GenerateNewOutputFileName(fileFullName);
                try
                {
                    File.WriteAllBytes(fileInfo.FullName, content);
                }
                catch (Exception)
                {
                    // A failed write may leave a partial file; it is removed so the name is not
                    // taken by broken content.
                    fileInfo.Refresh();
                    if (fileInfo.Exists)
                        fileInfo.Delete();
                    throw;
                }
            }
            return fileInfo.FullName;
        }

        /// <summary>
        /// Перемещает файл на новое место.
        /// Если файл существует, в конец имени добавляется порядковый номер.
        /// В ином случае добавляет файл по необходимому пути.
        /// </summary>
        /// <param name="documentInfo">Информация о документе</param>
        /// <returns>путь к файлу</returns>
        public string MoveFile(DocumentInfo documentInfo)
        {

            // Добавляем к имени выходного файла необходимого подпути + используем имя файла из имени пакета
            var fileNameForSave = Path.Combine(documentInfo.PathToSave, documentInfo.SubDirToSave, documentInfo.OriginalFileName);

            var fileInfo = new FileInfo(fileNameForSave);

            //создание директории
            var outputDirName = Path.GetDirectoryName(fileNameForSave);
            if (outputDirName == null) throw new DirectoryNotFoundException("Невозможно получить директорию для файла: " + fileNameForSave);
            if (!Directory.Exists(outputDirName))
                Directory.CreateDirectory(outputDirName);

            //Переносим файл
            lock(_locker)
            {
                // If the target exists, the file is moved under an indexed name such as
                // "name(3).ext" and never overwrites.
                if (fileInfo.Exists)
                    fileInfo = GenerateNewOutputFileName(fileNameForSave);

                File.Move(documentInfo.ActualFullPath, fileInfo.FullName);
            }
            return fileInfo.FullName;
        }

        /// <summary>
        /// Проверка имени исходящего файла: символы, которые FormatForXml заменяет, и длина,
        /// больше которой FixLengthFileName обрезает имя.
        /// </summary>
        /// <returns>Список ошибок, пустой если имя допустимо</returns>
        public string[] ValidateOutcomeDocumentFileName(string fileName)
        {
            var errors = new List<string>();
            var invalidChars = fileName.Where(c => "\"<>|\\/:?*".IndexOf(c) >= 0 || char.IsControl(c)).Distinct().ToArray();
            if (invalidChars.Length > 0)
                errors.Add($"Имя файла '{fileName}' содержит недопустимые символы: {string.Join(" ", invalidChars)}");
            if (fileName.Length > 230)
                errors.Add($"Длина имени файла '{fileName}' больше 230 символов");
            return errors.ToArray();
        }

        /// <summary>
        /// Renames the file to "&lt;name&gt;.tmp", or to "name(N).ext.tmp" with the first free N
        /// from 0, and wraps any failure in an IOException.
        /// </summary>
        public string RenameFileToTmp(string fileFullName)
        {
            //Удаляем сбойные документы (имеют суффикс .tmp) из очереди.
            //Фиксируем имя файла - иначе очистка папки от сбойных документов может запустить циклический запрос из приемника
            string currentFileFullName = FixLengthFileName(fileFullName);
            string errFileName = currentFileFullName + @".tmp";

            try
            {
                lock (_locker)
                {
                    if (File.Exists(errFileName))
                    {
                        var num = 0;
                        var localDir = Path.GetDirectoryName(fileFullName);
                        var fileName = Path.GetFileNameWithoutExtension(fileFullName);
                        var extension = Path.GetExtension(fileFullName);
                        do
                        {
                            var localName = string.Format("{0}({1}){2}{3}", fileName, num++, extension, ".tmp");
                            errFileName = Path.Combine(localDir, localName);
                        } while (File.Exists(errFileName));
                    }
                    File.Move(fileFullName, errFileName);
                }
                return errFileName;
            }
            catch (Exception exc)
            {
                throw new IOException("Ошибка получения доступа к файлу. Не удается переименовать '" +
                                      fileFullName + "' в '" + errFileName + "'\r\n", exc);
            }
        }

        /// <summary>
        /// Returns files queued in DirSend plus the two optional verify folders, after returning
        /// ".err" files to the queue, oldest creation time first.
        /// </summary>
        public void GettingFilesForSending(ISed2ClientWorkInfo clientWorkInfo, out IFileInfo[] fileInfos)
        {
            fileInfos = Array.Empty<IFileInfo>();
            // With no send folder configured the result stays an empty array rather than null.
            if (string.IsNullOrEmpty(clientWorkInfo.DirSend))
                return;

            try
            {
                var dirInfo = _fileSystem.DirectoryInfo.New(clientWorkInfo.DirSend);
                RenameErrFilesInFolder(clientWorkInfo.DirSend);

                fileInfos = dirInfo.GetFiles();

                if (!string.IsNullOrEmpty(clientWorkInfo.DirSendForVerify))
                {
                    RenameErrFilesInFolder(clientWorkInfo.DirSendForVerify);

                    var dirInfo2 = _fileSystem.DirectoryInfo.New(clientWorkInfo.DirSendForVerify);
                    var fileInfos2 = dirInfo2.GetFiles();
                    // The array is grown and the second folder's files are appended at its end.
                    Array.Resize(ref fileInfos, fileInfos.Length + fileInfos2.Length);
                    fileInfos2.CopyTo(fileInfos, fileInfos.Length - fileInfos2.Length);
                }

                if (!string.IsNullOrEmpty(clientWorkInfo.DirSendToEverydayVerify))
                {
                    RenameErrFilesInFolder(clientWorkInfo.DirSendToEverydayVerify);

                    var dirInfo2 = _fileSystem.DirectoryInfo.New(clientWorkInfo.DirSendToEverydayVerify);
                    var fileInfos2 = dirInfo2.GetFiles();
                    Array.Resize(ref fileInfos, fileInfos.Length + fileInfos2.Length);
                    fileInfos2.CopyTo(fileInfos, fileInfos.Length - fileInfos2.Length);
                }

                // Hidden files and ".errName" files are excluded from sending; ".err" files were
                // already renamed back above.
                fileInfos = fileInfos.Where(fileInfo =>
                    !fileInfo.Attributes.HasFlag(FileAttributes.Hidden)
                        && !fileInfo.Extension.Equals(".errName", StringComparison.InvariantCultureIgnoreCase))
                    .OrderBy(file => file.CreationTime).ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка: Ошибка доступа к директории" + clientWorkInfo.DirSend + "\n\r" +
                                  ex.Message + "\n\r" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Получение данных из документа в внутреннем формате азс
        /// </summary>
        /// <param name="fileFullName">Полное название файла</param>
        public byte[] GetFileContent(string fileFullName)
        {
            return File.ReadAllBytes(fileFullName);
        }

        #region Support Methods
        /// <summary>
        /// Создает новое выходное имя файла.
        /// </summary>
        /// <param name="destFileName">относительно рабочего каталога</param>
        /// <returns>Проиндексированное имя файла</returns>
        private static FileInfo GenerateNewOutputFileName(string destFileName)
        {
            FileInfo fi;
            string name = Path.GetFileNameWithoutExtension(destFileName);
            var fileExt = Path.GetExtension(destFileName);
            // The name is escaped but the extension is not, so a dot in the extension matches any
            // character.
            var regex = Regex.Escape(name) + @"\((\d+)\)" + fileExt;
            var rx = new Regex(regex, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            var dir = Path.GetDirectoryName(destFileName);
            // Returns 0 when no indexed copy exists, so the first candidate is "name(0).ext".
            int r = GetMaxNumberFromRegex(dir, rx);
            do
            {
                string s = Path.Combine(dir, name + "(" + r + ")" + fileExt);
                fi = new FileInfo(s);
                r++;
            }
            while (fi.Exists);

            return fi;
        }

        /// <summary>
        /// Метод ищет максимально значение идентификатора 
        /// </summary>
        /// <param name="pathToDir">Директория с файлами</param>
        /// <param name="regEx">Регулярное выражение(очищенное), 
        /// для однозначного определения найденных по нему файлов.</param>
        /// <returns>Максимальное число в скобках</returns>
        private static int GetMaxNumberFromRegex(string pathToDir, Regex regEx)
        {
            var dir = new DirectoryInfo(pathToDir);
            var matches = dir.GetFiles()
                .Select(x => regEx.Match(x.Name))
                .Where(x => x.Success && x.Groups.Count > 1)
                .ToArray();

            var r = 0;
            if (matches.Any())
                r = matches.Select(x => int.Parse(x.Groups[1].Value)).Max();
            return r;
        }

        /// <summary>
        /// Указанную строку обрезает до необходимой длины. 
        /// </summary>
        /// <param name="fileName">строка полного имени файла с пути, включая сам файл.</param>
        /// <param name="pathLengthToTrim">Максимальная длина полного пути</param>
        /// <param name="fileLengthToTrim">Максимальная длина имени файла</param>
        /// <returns>Полное имя файла допустимой длины</returns>
        private static string FixLengthFileName(string fileName,
            int pathLengthToTrim = 241 /*Физическая длина пути 260-yyyy-mm-dd(11)-\\(1)*/,
            int fileLengthToTrim = 230 /*Физическая длина названия 241-попка(11)*/ )
        {
            var currentFileName = Path.GetFileName(fileName);

            if (fileName.Length <= pathLengthToTrim && currentFileName.Length <= fileLengthToTrim)
                return fileName;

            var separators = new[] { '\\', '/' };
            // Requires a separator in the path; without one LastIndexOfAny gives -1 and Substring
            // throws.
            var dir = fileName.Substring(0, fileName.LastIndexOfAny(separators)) + "\\";

            var justFileName = Path.GetFileNameWithoutExtension(fileName);
            var end = currentFileName.Substring(justFileName.Length);

            // Room for the stem: within both limits, with the extension counted in.
            var dirLengthToTrim = Math.Min(pathLengthToTrim - dir.Length, fileLengthToTrim) - end.Length;

            // If the directory alone uses the whole allowance, the name becomes "1" plus the
            // original extension.
            if (dirLengthToTrim <= 0)
                return dir + "1" + end;

            //Если итоговый путь меньше необходимого, то не обрезаем Длину Имени.
            var result = justFileName;
            // Only the name without extension is cut; for example with a 200-char directory and
            // limit 241 the stem keeps 41 chars less the extension, which is kept whole.
            if (justFileName.Length >= dirLengthToTrim)
                result = justFileName.Substring(0, dirLengthToTrim);

            return dir + result + end;
        }

        /// <summary>
        /// Для определения файлов с ошибками и переименование их в оригинальные.
        /// </summary>
        /// <param name="path">Директория с файлами</param>
        /// <param name="searchPattern">шаблон поиска файлов</param>
        /// <param name="searchOption">Параметры поиска файлов</param>
        /// <param name="conditionFunc">Условие отбора файлов</param>
        private void RenameFileWithExcludeExtension(string path, string searchPattern, SearchOption searchOption, Func<string, bool> conditionFunc)
        {
            if (string.IsNullOrEmpty(path)) return;
            var errFiles = Directory.GetFiles(path, searchPattern, searchOption).Where(conditionFunc).ToArray();

            foreach (var errFile in errFiles)
            {
                // Drops only the last extension: "doc.xml.err" becomes "doc.xml"; a file whose
                // original name is taken is left as it is.
                var indexOfDot = errFile.LastIndexOf('.');
                var outMsgFile = indexOfDot == -1 ? errFile : errFile.Substring(0, indexOfDot);
                try
                {
                    if (!File.Exists(outMsgFile))
                    {
                        File.Move(errFile, outMsgFile);
                        if (_extendedLogSettings.IsEnabled)
                            _logger.WriteInfo($"Файл с ошибкой возвращен в очередь отправки: '{errFile}' -> '{outMsgFile}'");
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка: Ошибка при попытке переименовать файл " + errFile + " в " + outMsgFile + "\n\r" +
                     ex + "\n\r" +
                     ex.Message + "\n\r" +
                     ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Для определения файлов с ошибками и переименование их в оригинальные.
        /// </summary>
        /// <param name="path">Директория с файлами</param>
        private void RenameErrFilesInFolder(string path)
        {
            // The match is case-sensitive, so ".ERR" files are not returned to the queue.
            RenameFileWithExcludeExtension(path, "*.*", SearchOption.TopDirectoryOnly,
                x => x.EndsWith(@".err"));
        }

        #endregion

        public FileInfo SaveOutcomeDocument(string sendingFileFullName, string sentFileFullName)
        {
            // GenerateFileFullName runs inside the lock too; the lock is re-entrant, so no
            // deadlock occurs.
            lock (_locker)
            {
                var fileFullNameGenerated = GenerateFileFullName(sentFileFullName);

                var savedFileInfo = new FileInfo(fileFullNameGenerated);
                Directory.CreateDirectory(savedFileInfo.DirectoryName);

                File.Move(sendingFileFullName, fileFullNameGenerated);
                // Creation time is reset so sorting by creation time reflects when the file was
                // saved.
                File.SetCreationTime(fileFullNameGenerated, DateTime.Now);
                return savedFileInfo;
            }
        }

        public string SaveFailedOutcomeDocument(string fileFullName, string tmpFileFullName, Exception ex = null)
        {
            // A name error wrapped as the inner exception gives ".errName", which is never
            // re-queued; other failures give ".err", which is retried.
            var failedFileName = fileFullName + (ex?.InnerException is InvalidFileNameException ? ".errName" : ".err");

            File.Move(tmpFileFullName, failedFileName);
            return failedFileName;
        }

        public void SaveOutcomeDocumentErroredEdtArchive(string fileFullName, byte[] edtArchive)
        {
            WriteFile(fileFullName + " - Неотправленный пакет.edt.err", edtArchive);
        }
    }
}
