using System;

namespace CryptoPortal.Logic.Models
{
    /// <summary>
    /// Информация о работе с документом для отправки в формате ЮЛ
    /// </summary>
    public sealed class DocumentJobInfo
    {
        /// <summary>
        /// ID записи
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// ID работы с документом
        /// </summary>
        public long DocumentJobId { get; set; }

        /// <summary>
        /// Полное имя файла отправляемого (формируемого) документа
        /// </summary>
        public string SentFileFullName { get; set; }

        /// <summary>
        /// Полное имя временного файла
        /// </summary>
        public string SendingFileFullName { get; set; }

        /// <summary>
        /// Код клиента
        /// </summary>
        public string Client { get; set; }

        /// <summary>
        /// Строка с кодами пользователей
        /// </summary>
        public string Users { get; set; }

        /// <summary>
        /// Время запроса статуса
        /// </summary>
        public DateTime NextJobStatusRequestDateTime { get; set; }
    }
}
