namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// MoveFile combines PathToSave, SubDirToSave and OriginalFileName as the target and moves from
    /// ActualFullPath.
    /// </summary>
    public class DocumentInfo
    {
        /// <summary>
        /// Исходное имя файла
        /// </summary>
        public string OriginalFileName { get; set; }

        /// <summary>
        /// Путь к файлу для сохранения
        /// </summary>
        public string PathToSave { get; set; }

        /// <summary>
        /// Поддиректория с файлом для сохранения
        /// </summary>
        public string SubDirToSave { get; set; }

        /// <summary>
        /// Текущий полный путь к файлу
        /// </summary>
        public string ActualFullPath { get; set; }
    }
}
