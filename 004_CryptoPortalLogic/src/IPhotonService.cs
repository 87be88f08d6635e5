using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;
using CryptoPortal.Logic.Models.Sed2;
using Photon.Api.Shared.v2._0.Dtos.Declines;
using Photon.Api.Shared.v2._0.Dtos.Documents;
using Photon.Api.Shared.v2._0.Dtos.Users;

namespace CryptoPortal.Logic
{
    /// <summary>
    /// Client for the document-exchange server.
    /// </summary>
    public interface IPhotonService
    {
        /// <summary>
        /// Отправить архив в Фотон асинхронно.
        /// </summary>
        /// <param name="edtArchive">Архив.</param>
        /// <returns>DocumentJobDto.</returns>
        Task<DocumentJobDto> CreateDocumentJob(EdtArchive edtArchive);

        /// <summary>
        /// Получить задание по отправке документа из Фотон.
        /// </summary>
        /// <param name="documentJobId"></param>
        /// <returns>DocumentJobDto.</returns>
        Task<DocumentJobDto> GetDocumentJob(long documentJobId);

        /// <summary>
        /// Получить документ из Фотон.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<EdtArchive> GetEdt(Guid documentId);

        /// <summary>
        /// Создать печатную форму на сервере по договоренности с 1С.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<FileStreamModel> CreatePrintForm(Guid documentId);

        /// <summary>
        /// Отправить статус документа -"получен"
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task SendDocumentReceivedState(Guid documentId);

        /// <summary>
        /// Отправить ответ об отказе
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        Task SendDocumentDecline(Guid documentId, string reason);

        /// <summary>
        /// Запросить список клиентов с фотон.асинх.
        /// </summary>
        /// <returns>массив клиентов.</returns>
        Task<Client[]> ClientsList();

        /// <summary>
        /// Запросить список пользователей которым можно отправлять сообщения(бухгалтеров) с фотон.
        /// </summary>
        /// <param name="currentUserAltCode"></param>
        /// <returns>массив пользователей.</returns>
        Task<UserDto[]> UsersToSendNotificationsList(string currentUserAltCode);

        /// <summary>
        /// Запросить информацию об организациях.
        /// </summary>
        /// <returns>
        /// Информация об организациях, доступных при взаимодействии с СЭД 2.
        /// </returns>
        Task<Dictionary<string, Sed2OrganizationInfo>> GetAvailableOrganizations();

        /// <summary>
        /// Обновить пользователей у организаций с фотон.
        /// </summary>
        /// <param name="organizations"></param>
        Task UpdateOrganizationsUsers(IReadOnlyCollection<Sed2Organization> organizations);

        /// <summary>
        /// Запросить данные о пользователе.
        /// </summary>
        /// <param name="id"></param>
        Task<UserDto> GetUserDto(string id);

        /// <summary>
        /// Отказные статусы документов за период сформированный от текущего момента к предыдущим.
        /// ("от" невключительно).
        /// </summary>
        /// <param name="fromDateTime">Дата-время начала диапазона (не включительно).</param>
        /// <param name="lastReceivedDeclineId">
        /// Идентификатор последнего полученного отказа.
        /// Используется на случай, если в диапазон дат попало несколько
        /// отказов с одинаковой createdAt: для каких-то они были получены
        /// при предыдущем запросе, а для каких-то ещё нужно получить.
        /// </param>
        /// <param name="pageSize">Максимальное количество отказов.</param>
        /// <returns>Массив отказов по документам.</returns>
        Task<DeclineDto[]> DeclinesList(DateTime fromDateTime, Guid? lastReceivedDeclineId, int pageSize);

        /// <summary>
        /// Получить непрочитанные документы.
        /// </summary>
        /// <param name="sed2Organizations"></param>
        /// <returns></returns>
        Task<DocumentRecordsBatch> GetUnreadDocumentsBatch(IEnumerable<Sed2Organization> sed2Organizations);
    }

    /// <summary>
    /// A task pool for print forms, with a way to reload outstanding items.
    /// </summary>
    public interface IPrintFormTasksPool : ITasksPool<PrintFormInfo>
    {
        /// <summary>
        /// Загрузка в очередь физически неудаленных печатных форм,
        /// не в состоянии "Успешно".
        /// </summary>
        void LoadPrintForms();
    }
}
