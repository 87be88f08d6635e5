/*
 * Pairs the bytes of an .edt archive with the file name to save it under.
 */
using System;

namespace CryptoPortal.Logic.Models
{
    public class EdtArchive
    {
        public string EdtName { get; set; }
        public byte[] EdtZip { get; set; }

        /// <summary>
        /// Drops the extension of name and appends the given time, so 'pack.zip' becomes 'pack
        /// yyyy.MM.dd HH-mm-ss.edt'.
        /// </summary>
        public static EdtArchive Create(string name, byte[] zip, DateTime dateTime)
        {
            return new EdtArchive
            {
                EdtName = $"{System.IO.Path.GetFileNameWithoutExtension(name)} {dateTime:yyyy.MM.dd HH-mm-ss}.edt",
                EdtZip = zip
            };
        }
    }
}
