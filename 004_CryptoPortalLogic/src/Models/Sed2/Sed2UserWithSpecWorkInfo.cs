/*
 * A user with their own settings, identified through the wrapped UserInfo. Name, Code and the log
 * name all read from it and are null while it is unset.
 */
using System.Xml.Serialization;
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Пользователь организации со своими настройками
    /// </summary>
    public class Sed2UserWithSpecWorkInfo : Sed2ClientInteractionEntityBase, ISed2UserInfo
    {
        public override Sed2ClientType ClientType => Sed2ClientType.User;

        public override string UserNameForLog => UserInfo?.Name;

        [XmlIgnore]
        public string Name => UserInfo?.Name;

        [XmlIgnore]
        public string Code => UserInfo?.Code;

        /// <summary>
        /// Copies the user into a new Sed2User, so later edits to the source user do not reach it,
        /// but shares the given organization object.
        /// </summary>
        public static Sed2UserWithSpecWorkInfo CreateInstance(Sed2User user, Sed2OrganizationInfo org)
        {
            return new Sed2UserWithSpecWorkInfo
            {
                UserInfo = new Sed2User { Code = user.Code, Name = user.Name },
                OrganizationInfo = org
            };
        }
    }
}
