/*
 * Program settings, each with its default, plus the list of Sed2 participant organizations. A new
 * Config starts with those defaults and an empty Sed2Organizations list. SaveConfigToFile writes
 * the whole object to XML through an extension method. UpdateSed2UsersFromSed passes the
 * organization list to the photon service to refresh its users. CheckNameAndCodeClientInteraction
 * checks a participant before it is saved: the organization code and name must be filled in, plus
 * the user code and name when the participant is a user, and the code must not already belong to
 * another participant of the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CryptoPortal.Entities;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Models.Sed2;
using CryptoPortal.Utils;

namespace CryptoPortal
{
    /// <summary>
    /// Настройки программы; хранятся в XML-файле Global.XmlConfigFullPath вместе с участниками ЭДО.
    /// </summary>
    public sealed class Config
    {
        public bool EnableAuto { get; set; }
        public int Interval { get; set; } = 60;
        public bool StartAuto { get; set; }
        public bool DisableLogStatusDocumentInfo { get; set; }
        public bool DisableLogXml { get; set; }
        public int MaxLogFileSize { get; set; } = 10;
        public int MaxArchiveLogFilesCount { get; set; } = 30;
        public string TsaAddress { get; set; } = "";
        public int CompressionRatio { get; set; } = 5;
        public string PrintFormsExtensions { get; set; } = "BMP,DOC,DOCX,HTM,HTML,JPG,PDF,PNG,TIF,TXT,XLS,XLSX,ZIP";
        public bool EnableExtendedLog { get; set; }
        public bool UseOcsp { get; set; }
        public bool ShowDownloadedPrintForms { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; } = "";
        public int ProxyPort { get; set; } = 3128;
        /// <summary>
        /// Global.LoadAndInitGlobalConfig decodes this value as Base64 of "login:password", and
        /// Global.EncodeCredentials produces that form. A null or empty value gives an empty login
        /// and password.
        /// </summary>
        public string ProxyCredentials { get; set; }
        /// <summary>
        /// Домен учётной записи proxy.
        /// </summary>
        public string ProxyAddress { get; set; } = "";
        public string LkUserCertificateSerial { get; set; } = "";
        public string LkUserCertificateSubject { get; set; } = "";
        public int TaskProcessMax { get; set; } = 3;
        public int TaskPrintFormMax { get; set; } = 1;
        public bool EnableMail { get; set; }
        public string SmtpAddress { get; set; } = "";
        public int SmtpPort { get; set; } = 25;
        public bool SmtpNeedAuth { get; set; }
        /// <summary>
        /// Uses the same Base64 "login:password" form as ProxyCredentials, and it is decoded into
        /// Global.SmtpLogin and Global.SmtpPassword.
        /// </summary>
        public string SmtpCredentials { get; set; }
        public string MailFrom { get; set; } = "";
        public string MailTo { get; set; } = "";
        public string LkUserAltCode { get; set; } = "";
        public bool UnlockFields { get; set; }
        public bool DebugMode { get; set; }
        public int MaxTryGetPrintFormAttempts { get; set; } = 3;
        public List<Sed2Organization> Sed2Organizations { get; set; } = new List<Sed2Organization>();

        public void SaveConfigToFile(string path)
        {
            this.SerializeToXmlFile(path);
        }

        public Task UpdateSed2UsersFromSed(IPhotonService photonService)
        {
            return photonService.UpdateOrganizationsUsers(Sed2Organizations);
        }

        /// <summary>
        /// Код и наименование организации (и пользователя) заполнены, и другого участника с тем же кодом нет.
        /// </summary>
        public CheckResult CheckNameAndCodeClientInteraction(ISed2ClientInteractionEntity entity, Sed2OrganizationInfo organizationInfo, Sed2User user)
        {
            // The null-conditional operator makes a null organizationInfo fail this check instead
            // of throwing.
            if (string.IsNullOrWhiteSpace(organizationInfo?.Code) || string.IsNullOrWhiteSpace(organizationInfo.Name))
                return new CheckResult(false, "Не указаны код и наименование организации.");

            var isUser = entity.ClientType == Sed2ClientType.User;
            // The user is required only for participants of the User type, so for organizations a
            // null user is accepted.
            if (isUser && (string.IsNullOrWhiteSpace(user?.Code) || string.IsNullOrWhiteSpace(user.Name)))
                return new CheckResult(false, "Не указаны код и наименование пользователя.");

            // The search flattens the participants of every organization, skips the checked entity
            // by reference so that an already saved entity does not match itself, and compares
            // only participants of the same ClientType. Organizations clash on organization code
            // alone, while users clash only when both the organization code and the user code
            // match. For example, org "ab" with user "u1" clashes with org "AB" and user "U1".
            var duplicate = Sed2Organizations
                .SelectMany(x => x.GetAllClientInteractionEntitiesInCompany())
                .Where(x => !ReferenceEquals(x, entity) && x.ClientType == entity.ClientType)
                .Any(x => IsSameCode(x.OrganizationInfo?.Code, organizationInfo.Code) && (!isUser || IsSameCode(x.UserInfo?.Code, user.Code)));
            if (duplicate)
                return new CheckResult(false, isUser
                    ? $"Пользователь с кодом {user.Code} уже настроен в организации {organizationInfo.Name}."
                    : $"Организация с кодом {organizationInfo.Code} уже добавлена.");

            return new CheckResult(true, null);
        }

        /// <summary>
        /// The comparison ignores case and uses ordinal rules, so "ab" equals "AB". Two null codes
        /// also compare as equal.
        /// </summary>
        private static bool IsSameCode(string code, string other) => string.Equals(code, other, StringComparison.OrdinalIgnoreCase);
    }
}
