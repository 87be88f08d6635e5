namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Класс - строитель данных о файле
    /// </summary>
    public class CpFileData
    {
        /// <summary>
        /// имя файла
        /// </summary>
        public string Name;

        /// <summary>
        /// содержимое файла
        /// </summary>
        public byte[] Data;

        public CpFileData()
        { }

        /// <summary>
        /// Stores the given references as they are, so the array is shared with the caller.
        /// </summary>
        public CpFileData(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }
    }
}
