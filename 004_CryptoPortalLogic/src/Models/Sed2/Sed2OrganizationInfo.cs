namespace CryptoPortal.Logic.Models.Sed2
{
    /// <summary>
    /// Сведения об организации
    /// </summary>
    public class Sed2OrganizationInfo
    {
        public Sed2OrganizationInfo()
        { }

        public Sed2OrganizationInfo(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public Sed2OrganizationInfo(string code, string name, string shortName) : this(code, name)
        {
            ShortName = shortName;
        }

        /// <summary>
        /// Код организации
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Полное наименование
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Краткое наименование
        /// </summary>
        public string ShortName { get; set; }
    }
}
