/*
 * Shows modal WinForms folder and save-file dialogs, disposing each one afterwards. They return
 * the chosen path, or an empty string on cancel or a blank path, so callers test for empty rather
 * than null.
 */
using System.Windows.Forms;

namespace CryptoPortal.Utils
{
    public static class IoHelper
    {
        public static string SelectFolderDialogResult(string description)
        {
            using var folderBrowser = new FolderBrowserDialog {Description = description};
            return folderBrowser.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath)
                ? folderBrowser.SelectedPath
                : string.Empty;
        }

        public static string SaveFileDialogResult(string fileNameWithoutExtension, string extension = null)
        {
            // With name "report" and extension "xml", the dialog proposes "report.xml" and filters
            // files by the pattern "*xml".
            using var sfd = new SaveFileDialog {FileName = $"{fileNameWithoutExtension}.{extension}", Filter = extension != null ? $"Все файлы (*.*)|*{extension}" : null};
            return sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(sfd.FileName)
                ? sfd.FileName
                : string.Empty;
        }
    }
}
