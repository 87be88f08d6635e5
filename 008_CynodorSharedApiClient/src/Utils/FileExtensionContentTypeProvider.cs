/*
 * Maps the extension at the end of a path to a MIME type through a fixed table, ignoring case.
 */
using System;
using System.Collections.Generic;

    namespace Cynodor.Shared.Api.Client.Utils {
    /// <summary>
    /// Maps a file extension to its MIME type.
    /// </summary>
    public class FileExtensionContentTypeProvider {
        /// <summary>
        /// Keys keep their dot because the lookup passes the substring that starts at the dot;
        /// OrdinalIgnoreCase lets ".PDF" match ".pdf".
        /// </summary>
        private static readonly Dictionary<string, string> Mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            { ".bin", "application/octet-stream" },
            { ".csv", "text/csv" },
            { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".gif", "image/gif" },
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".jpeg", "image/jpeg" },
            { ".jpg", "image/jpeg" },
            { ".json", "application/json" },
            { ".odt", "application/vnd.oasis.opendocument.text" },
            { ".p7s", "application/pkcs7-signature" },
            { ".pdf", "application/pdf" },
            { ".png", "image/png" },
            { ".rar", "application/x-rar-compressed" },
            { ".rtf", "application/rtf" },
            { ".tif", "image/tiff" },
            { ".tiff", "image/tiff" },
            { ".txt", "text/plain" },
            { ".xls", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".xml", "text/xml" },
            { ".zip", "application/x-zip-compressed" },
        };

        public bool TryGetContentType(string subpath, out string contentType) {
            contentType = null;
            int dot = subpath.LastIndexOf('.');
            // A dot before the last slash or backslash is not an extension, so "v1.2/readme" gives
            // false. A null subpath throws at LastIndexOf.
            if (dot < 0 || dot < subpath.LastIndexOfAny(new[] { '/', '\\' })) return false;
            // Only the last extension counts: "report.pdf.zip" gives the zip type, and "file."
            // looks up "." and gives false.
            return Mappings.TryGetValue(subpath.Substring(dot), out contentType);
        }
    }
}
