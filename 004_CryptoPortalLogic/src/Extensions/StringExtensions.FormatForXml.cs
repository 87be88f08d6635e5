/*
 * Sanitizes strings by replacing characters that are illegal in Windows file names. Null input
 * returns null.
 */
namespace CryptoPortal.Logic.Extensions
{
    public static partial class StringExtensions
    {
        public static string FormatForXml(this string value)
        {
            // Double quotes become two single quotes here, while FormatForFileSystem drops both
            // quote kinds. For example, a:b"c becomes a b''c here and a bc there.
            var rez = value?
                .Replace("\"", "''")
                .Replace('<', ' ')
                .Replace('>', ' ')
                .Replace('|', ' ')
                .Replace(@"\", " ")
                .Replace('/', ' ')
                .Replace(':', ' ')
                .Replace('?', ' ')
                .Replace('*', ' ');

            return rez;
        }

        public static string FormatForFileSystem(this string value)
        {
            var rez = value?
                .Replace("\"", "")
                .Replace('<', ' ')
                .Replace('>', ' ')
                .Replace('|', ' ')
                .Replace(@"\", " ")
                .Replace('/', ' ')
                .Replace(':', ' ')
                .Replace('?', ' ')
                .Replace('*', ' ')
                .Replace("'", "");

            return rez;
        }
    }
}
