using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Участник СЭД2 со своими настройками: организация или пользователь
    /// </summary>
    public interface ISed2ClientInteractionEntity : ISed2ClientWorkInfo
    {
        Sed2ClientType ClientType { get; }

        /// <summary>
        /// Пользователь (для организации не задан)
        /// </summary>
        Sed2User UserInfo { get; set; }

        string DirSendPreliminary { get; set; }
        string DirSendToEverydayVerifyPreliminary { get; set; }
        string DirSendForVerifyPreliminary { get; set; }

        bool IsPreliminaryReconciliationAllowed { get; set; }
        bool SaveInTimeDir { get; set; }
        bool SaveOutTimeDir { get; set; }
        bool NotSaveSendEdp { get; set; }
    }
}
