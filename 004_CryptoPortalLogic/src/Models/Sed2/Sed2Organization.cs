using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Организация - участник СЭД2 с пользователями
    /// </summary>
    public class Sed2Organization : Sed2ClientInteractionEntityBase
    {
        public Sed2Organization()
        {
            OrganizationInfo = new Sed2OrganizationInfo();
            Users = new List<Sed2User>();
            SpecificUsers = new List<Sed2UserWithSpecWorkInfo>();
        }

        public override Sed2ClientType ClientType => Sed2ClientType.Organization;

        public override string UserNameForLog => "Организация";

        /// <summary>
        /// Код организации
        /// </summary>
        [XmlIgnore]
        public string Code => OrganizationInfo.Code;

        /// <summary>
        /// Краткое наименование организации
        /// </summary>
        [XmlIgnore]
        public string ShortName
        {
            get => OrganizationInfo.ShortName;
            set => OrganizationInfo.ShortName = value;
        }

        /// <summary>
        /// Пользователи организации, полученные с сервера
        /// </summary>
        public List<Sed2User> Users { get; set; }

        /// <summary>
        /// Пользователи со своими настройками
        /// </summary>
        public List<Sed2UserWithSpecWorkInfo> SpecificUsers { get; set; }

        /// <summary>
        /// Добавляет новых пользователей и обновляет имена известных (по коду)
        /// </summary>
        public void AddUsers(IEnumerable<Sed2User> users)
        {
            foreach (var user in users)
            {
                var existing = Users.FirstOrDefault(x => IsSameCode(x.Code, user.Code));
                if (existing == null)
                    Users.Add(user);
                else
                    existing.Name = user.Name;
            }
        }

        /// <summary>
        /// Добавляет пользователя со своими настройками, заменяя прежние настройки этого пользователя
        /// </summary>
        public void AddSpecificUser(Sed2UserWithSpecWorkInfo user)
        {
            SpecificUsers.RemoveAll(x => IsSameCode(x.Code, user.Code));
            SpecificUsers.Add(user);
        }

        public void DeleteSpecificUser(Sed2UserWithSpecWorkInfo user)
        {
            SpecificUsers.Remove(user);
        }

        /// <summary>
        /// Все пользователи; пользователь со своими настройками заменяет простую запись
        /// </summary>
        public IEnumerable<ISed2UserInfo> GetAllUsers()
        {
            var result = Users.Select(x => (ISed2UserInfo)SpecificUsers.FirstOrDefault(s => IsSameCode(s.Code, x.Code)) ?? x).ToList();
            result.AddRange(SpecificUsers.Where(s => !result.Contains(s)));
            return result;
        }

        private static bool IsSameCode(string code, string other) => string.Equals(code, other, StringComparison.InvariantCultureIgnoreCase);
    }
}
