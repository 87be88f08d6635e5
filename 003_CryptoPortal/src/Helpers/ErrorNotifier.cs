/*
 * Implements IErrorNotifier with modal MessageBox dialogs, which block the calling thread until
 * the user answers. Notify shows an OK box with an error or information icon. The two Offer
 * methods ask a yes/no question and return true only when the user picks Yes, so closing the box
 * counts as a refusal.
 */
using System.Windows.Forms;
using CryptoPortal.Logic;

namespace CryptoPortal.Helpers
{
    /// <summary>
    /// Сообщения и вопросы обработки документов пользователю через MessageBox.
    /// </summary>
    public sealed class ErrorNotifier : IErrorNotifier
    {
        public void Notify(string text, string caption, bool isErrorIcon)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, isErrorIcon ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }

        public bool OfferUnsentPackageSaving()
        {
            return MessageBox.Show("Пакет не отправлен. Сохранить неотправленный пакет?", "Запрос",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public bool OfferUnverifiedSignatureSaving()
        {
            return MessageBox.Show("Подпись документа не прошла проверку. Сохранить документ?", "Запрос",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
