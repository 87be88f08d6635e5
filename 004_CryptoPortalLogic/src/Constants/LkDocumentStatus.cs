namespace CryptoPortal.Logic.Constants
{
    /// <summary>
    /// Document status codes kept as three-digit strings. Codes 101 to 103 mark errors, while the
    /// others run from 000 to 011.
    /// </summary>
    public static class LkDocumentStatus
    {
        /// <summary>
        /// "Формирование исходящего документа в ЛК"
        /// </summary>
        public const string Формирование = "000";

        /// <summary>
        /// "Ошибка при формировании документа в ЛК"
        /// </summary>
        public const string Ошибка_формирования = "103";

        /// <summary>
        /// "Документ редактируется в ЛК"
        /// </summary>
        public const string Редактируется = "001";

        /// <summary>
        /// "Документ проверяется в ЛК"
        /// </summary>
        public const string Проверяется = "002";

        /// <summary>
        /// "Документ на подписи ЭЦП в ЛК"
        /// </summary>
        public const string На_подписи = "003";

        /// <summary>
        /// "Документ на отправке ЭЦП в ЛК"
        /// </summary>
        public const string На_отправке = "004";

        /// <summary>
        /// "Ошибка при отправке документа"
        /// </summary>
        public const string Ошибка_отправки = "101";

        /// <summary>
        /// "Документ успешно отправлен"
        /// </summary>
        public const string Отправлен = "005";

        /// <summary>
        /// "Ошибка при доставке"
        /// </summary>
        public const string Ошибка_доставки = "102";

        /// <summary>
        /// "Документ отозван"
        /// </summary>
        public const string Отозван = "006";

        /// <summary>
        /// "Документ доставлен в СЭД2 успешно"
        /// </summary>
        public const string Доставлен = "007";

        /// <summary>
        /// "Запрос на отзыв документа из СЭД2"
        /// </summary>
        public const string Запрос_на_отзыв = "008";

        /// <summary>
        /// "Документ зарегистрирован в СЭД2 - идет дальнейшая обработка документа в ЛК"
        /// </summary>
        public const string Принят = "009";

        /// <summary>
        /// "Обработка документа закончена успешно - в ЛК"
        /// </summary>
        public const string Обработан = "010";

        /// <summary>
        /// "Ошибка при обработки документа -  в ЛК"
        /// </summary>
        public const string Отказ = "011";
    }
}
