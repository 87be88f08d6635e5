/*
 * Directory paths and processing flags shared by every SED2 participant.
 * ISed2ClientInteractionEntity extends it, and Sed2ClientInteractionEntityBase implements all of
 * it as plain properties.
 */
namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Настройки работы участника СЭД2: директории и признаки обработки
    /// </summary>
    public interface ISed2ClientWorkInfo
    {
        /// <summary>
        /// Список имен пользователей / Организация
        /// </summary>
        string UserNameForLog { get; }

        /// <summary>
        /// PackageEdFactory reads OrganizationInfo.Code as the recipient party code, so it must be
        /// set before outgoing files are packaged.
        /// </summary>
        Sed2OrganizationInfo OrganizationInfo { get; set; }

        string DirSend { get; set; }
        string DirSent { get; set; }
        string DirSentSign { get; set; }
        string DirSendToEverydayVerify { get; set; }
        string DirSendForVerify { get; set; }

        string DirReceive { get; set; }
        string DirReceiveSign { get; set; }
        string DirReceiveErr { get; set; }
        string DirReceivePrint { get; set; }
        string DirReceiveEdp { get; set; }

        bool IsGetReceivePrint { get; set; }
        bool ShouldSaveIncomeEdpWithM4d { get; set; }
        bool IsBankOfRussia { get; set; }
    }
}
