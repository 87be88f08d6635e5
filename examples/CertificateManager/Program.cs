using System;
using System.Windows.Forms;
using CryptographyStandart;

namespace CertificateManager
{
    /// <summary>
    /// Пример библиотеки сертификатов: окно справочников сертификатов текущего пользователя и компьютера.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new StandartCertificateStoreManager());
        }
    }
}
