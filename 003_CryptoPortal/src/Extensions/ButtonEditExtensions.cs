using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CryptoPortal.Extensions
{
    public static class ButtonEditExtensions
    {
        /// <summary>
        /// Выбор папки, начиная с текущего значения поля (или последней выбранной папки). При отмене
        /// возвращает lastSelectedDir.
        /// </summary>
        public static string SelectNewDirectory(this ButtonEdit edit, string lastSelectedDir)
        {
            using (var folderBrowser = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                folderBrowser.SelectedPath = Directory.Exists(edit.Text) ? edit.Text : lastSelectedDir ?? "";

                if (folderBrowser.ShowDialog(edit.FindForm()) != DialogResult.OK)
                    return lastSelectedDir;

                edit.Text = folderBrowser.SelectedPath;
                return folderBrowser.SelectedPath;
            }
        }
    }
}
