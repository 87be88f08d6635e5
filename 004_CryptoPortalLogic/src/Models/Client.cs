using Photon.Api.Shared.v2._0.Dtos.Users;
using System;

namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Клиент СЭД СД.
    /// </summary>
    public class Client
    {
        /// <summary>
        /// ID.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Полное название.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Сокращенное название.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Код (используется в г-апи).
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Пользователи для отправки уведомлений.
        /// </summary>
        public UserDto[] UsersToSendNotifications { get; set; }
    }
}
