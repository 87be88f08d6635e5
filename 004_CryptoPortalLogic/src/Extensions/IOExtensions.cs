/*
 * Finds an unused path for a new file. A path that already exists gets an underscore and a new
 * GUID before its extension, so out\a.pdf becomes out\a_<guid>.pdf, and the new name is not
 * checked again.
 */
using System;
using System.IO;

namespace CryptoPortal.Logic.Extensions;

public static class IOExtensions
{
    public static string GetFreeFileName(this string fullFilePath)
    {
        if (!File.Exists(fullFilePath))
            return fullFilePath;

        var uniqueFileName = Guid.NewGuid();
        var fileNameWoExtension = Path.GetFileNameWithoutExtension(fullFilePath);
        var extension = Path.GetExtension(fullFilePath);
        var directory = Path.GetDirectoryName(fullFilePath) ?? string.Empty;
        return Path.Combine(directory, $"{fileNameWoExtension}_{uniqueFileName}{extension}");
    }
}
