/*
 * String helpers for file extensions: GetFileExtension takes the extension without its dot,
 * upper-cased by default, and IsAllowedPrintFormExtension checks an extension against an allowed
 * list.
 */
using System;
using System.IO;
using System.Linq;
using Pelsalio.Shared.Extensions;

namespace CryptoPortal.Logic.Extensions;

public static class FileNameExtensions
{
    public static bool IsAllowedPrintFormExtension(this string[] allowedPrintFormsFilesExtensions, string fileExtension = null, StringComparison stringComparison = StringComparison.InvariantCultureIgnoreCase)
    {
        if (fileExtension.IsNullOrEmpty() || allowedPrintFormsFilesExtensions == null)
            return false;
        return allowedPrintFormsFilesExtensions.Any(x => x.Equals(fileExtension, stringComparison));
    }

    public static string GetFileExtension(this string fileName, bool toUpper = true)
    {
        if (fileName.IsNullOrEmpty())
            return null;

        // Path.GetExtension returns only the last segment with its dot, so "report.final.pdf"
        // yields "PDF", and a name without an extension yields an empty string.
        var ext = Path.GetExtension(fileName).Replace(".", "");
        return toUpper ? ext.ToUpper() : ext;
    }
}
