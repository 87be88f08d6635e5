/*
 * Reads stream contents into byte arrays. One version reads a known length exactly, and the other
 * copies the whole stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CryptoPortal.Logic.Extensions
{
    /// <summary>
    ///     Класс расширения объектов <see cref="Stream"/>
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        ///     Мапит поток в массив байт
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="fileSize"></param> Размер файла
        public static byte[] MapToByteArray(this Stream stream, long fileSize)
        {
            var offset = 0;
            // Convert.ToInt32 throws OverflowException for sizes above int.MaxValue.
            var remaining = Convert.ToInt32(fileSize);

            var resultByteArray = new byte[fileSize];

            while (remaining > 0)
            {
                // Read may return fewer bytes than asked, so the loop advances. For fileSize 10
                // with a first read of 6, remaining becomes 4 and offset 6. A zero read before
                // completion throws EndOfStreamException.
                var read = stream.Read(resultByteArray, offset, remaining);
                if (read <= 0)
                    throw new EndOfStreamException
                        (string.Format("End of stream reached with {0} bytes left to read", remaining));
                remaining -= read;
                offset += read;
            }

            return resultByteArray;
        }
        public static async Task<byte[]> MapToByteArray(this Stream inputStream)
        {
            using (var stream = new MemoryStream())
            {
                await inputStream.CopyToAsync(stream);
                var bytes = stream.ToArray();
                return bytes.ToArray();
            }
        }
    }
}
