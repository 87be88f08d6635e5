/*
 * Abstract holder of every participant setting as a settable property, shaped for XML storage.
 * Subclasses supply only the client type and the log name.
 */
using System.Xml.Serialization;
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Общие настройки участника СЭД2 (хранятся в файле настроек)
    /// </summary>
    public abstract class Sed2ClientInteractionEntityBase : ISed2ClientInteractionEntity
    {
        /// <summary>
        /// Both abstract members are getter-only and computed in each subclass, so XmlIgnore keeps
        /// them out of the XML and loading never has to set them.
        /// </summary>
        [XmlIgnore]
        public abstract Sed2ClientType ClientType { get; }

        [XmlIgnore]
        public abstract string UserNameForLog { get; }

        /// <summary>
        /// Sed2Organization creates a fresh instance in its constructor, while
        /// Sed2UserWithSpecWorkInfo.CreateInstance assigns the organization object it is given.
        /// </summary>
        public Sed2OrganizationInfo OrganizationInfo { get; set; }
        /// <summary>
        /// Sed2Organization never sets this, so code reading it must allow null.
        /// </summary>
        public Sed2User UserInfo { get; set; }

        public string DirSend { get; set; }
        public string DirSent { get; set; }
        public string DirSentSign { get; set; }
        public string DirSendToEverydayVerify { get; set; }
        public string DirSendForVerify { get; set; }
        /// <summary>
        /// The preliminary directories and the four flags from IsPreliminaryReconciliationAllowed
        /// on belong only to ISed2ClientInteractionEntity, not ISed2ClientWorkInfo.
        /// </summary>
        public string DirSendPreliminary { get; set; }
        public string DirSendToEverydayVerifyPreliminary { get; set; }
        public string DirSendForVerifyPreliminary { get; set; }

        public string DirReceive { get; set; }
        public string DirReceiveSign { get; set; }
        public string DirReceiveErr { get; set; }
        public string DirReceivePrint { get; set; }
        public string DirReceiveEdp { get; set; }

        public bool IsGetReceivePrint { get; set; }
        public bool ShouldSaveIncomeEdpWithM4d { get; set; }
        public bool IsBankOfRussia { get; set; }
        public bool IsPreliminaryReconciliationAllowed { get; set; }
        public bool SaveInTimeDir { get; set; }
        public bool SaveOutTimeDir { get; set; }
        public bool NotSaveSendEdp { get; set; }
    }
}
