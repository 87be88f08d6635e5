namespace CryptoPortal.Logic.Enums
{
    /// <summary>
    /// Результат поиска и обработки задания по отправке документа
    /// </summary>
    public enum FindAndProcessJobStatus
    {
        /// <summary>Нет заданий, время опроса которых наступило</summary>
        NoJobs = 0,
        /// <summary>Задание завершено и удалено</summary>
        Processed = 1,
        /// <summary>Задание ещё выполняется, опрос перенесён</summary>
        Rescheduled = 2,
        /// <summary>Ошибка при обработке задания</summary>
        Error = 3
    }
}
