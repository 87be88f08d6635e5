/*
 * Validates an outgoing document for the daily revise by its file extension and content. It
 * returns an error message, or an empty string when the document passes.
 * ValidateAsReadyToDailyRevise calls CheckingExtensionAndNodes, which reports two flags, and turns
 * the first failing flag into a message. The flags are set only for .xbrl, .xml and .xtdd files.
 */
using System;
using System.IO.Abstractions;
using CryptoPortal.Logic.Models;

namespace CryptoPortal.Logic.Extensions;

public static class OutcomeDocumentInfoExtensions
{
    public static string ValidateAsReadyToDailyRevise(this OutcomeDocumentInfo outcomeDocumentInfo)
    {
        CheckingExtensionAndNodes(outcomeDocumentInfo.FileInfo, out var resultCheckingExtension, out var resultCheckingNodes);
        // Any other extension fails the first check and gets the format message. Since .xbrl
        // always sets both flags, the tag messages below occur only for .xml and .xtdd.
        if (!resultCheckingExtension || !resultCheckingNodes)
        {
            if (!resultCheckingExtension)
                return $@"Неверный формат отправляемого файла на ежедневную сверку:{outcomeDocumentInfo.FileInfo.Name}";

            switch (outcomeDocumentInfo.FileInfo.Extension.ToLower())
            {
                case ".xml":
                    return $@"Неверные теги в файле на ежедневную сверку:''{outcomeDocumentInfo.FileInfo.Name}'' нет тегов {{EDO_ODKF015, EDO_ODKF025}}";
                case ".xtdd":
                    return $@"Неверный тег в файле на ежедневную сверку:''{{{outcomeDocumentInfo.FileInfo.Name}}}'' неизвестный корневой тег должен быть {{av:ПакетСООУРКИ006}}";
            }
        }

        return string.Empty;
    }
        
    private static void CheckingExtensionAndNodes(IFileInfo fileInfo, out bool checkingExtension, out bool checkingNodes)
    {
        // Both flags start false, so an unrecognized extension leaves both false.
        checkingExtension = false;
        checkingNodes = false;

        switch (fileInfo.Extension.ToLower())
        {
            case ".xbrl":
                checkingExtension = true;
                checkingNodes = true;
                break;
            case ".xml":
                checkingExtension = true;
                // .xml content passes if any of the three checks succeeds: embedded XBRL or either
                // of the two tags. A later check never resets an earlier true.
                if (XmlExtensions.CheckXbrlInXmlFile(fileInfo.FullName))
                    checkingNodes = true;
                if (XmlExtensions.CheckTagValueInXmlFile(fileInfo.FullName, "//EDO_ODKF015", ""))
                    checkingNodes = true;
                if (XmlExtensions.CheckTagValueInXmlFile(fileInfo.FullName, "//EDO_ODKF025", ""))
                    checkingNodes = true;

                break;
            case ".xtdd":
                checkingExtension = true;
                // Only the root element name is read. It must start with one of four prefixes,
                // compared ignoring case.
                var documentElement = XmlExtensions.GetXmlDocumentElementName(fileInfo.FullName);
                if (documentElement.StartsWith("av:ПакетСООУРКИ006", StringComparison.InvariantCultureIgnoreCase) 
                    || documentElement.StartsWith("av:ОКУД0420502", StringComparison.InvariantCultureIgnoreCase) 
                    || documentElement.StartsWith("av:ОКУД0420503", StringComparison.InvariantCultureIgnoreCase) 
                    || documentElement.StartsWith("av:ОКУД0420504", StringComparison.InvariantCultureIgnoreCase))
                {
                    checkingNodes = true;
                }

                break;
        }
    }
}
