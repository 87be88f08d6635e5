using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CryptoPortal.Logic.Models.PackageEd.MetaFile
{
    /// <summary>
    /// Метафайл пакета ЭД (EDINF.XML)
    /// </summary>
    [XmlRoot("PACKAGE_ED")]
    public class PACKAGE_ED
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PACKAGE_ED));

        /// <summary>
        /// Свойства ЭД
        /// </summary>
        public PACKAGE_EDProperties_ed properties_ed { get; set; }

        /// <summary>
        /// Участники обмена
        /// </summary>
        public PACKAGE_EDParties_info parties_info { get; set; }

        /// <summary>
        /// Сведения о файле ЭД
        /// </summary>
        public PACKAGE_EDEd_info ed_info { get; set; }

        public static PACKAGE_ED Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (PACKAGE_ED)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// XML с объявлением кодировки utf-8 (в пакет пишется в UTF-8)
        /// </summary>
        public string Serialize()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    Serializer.Serialize(writer, this);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    public class PACKAGE_EDProperties_ed
    {
        public PACKAGE_EDProperties_edDocument_type document_type { get; set; }
        public PACKAGE_EDProperties_edAdd_properties add_properties { get; set; }
    }

    public class PACKAGE_EDProperties_edDocument_type
    {
        /// <summary>
        /// Код типа документа
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Наименование типа документа
        /// </summary>
        public string name { get; set; }
    }

    public class PACKAGE_EDProperties_edAdd_properties
    {
        /// <summary>
        /// Вид сверки: "1" ежемесячная, "0" ежедневная
        /// </summary>
        public string type_compare { get; set; }
    }

    public class PACKAGE_EDParties_info
    {
        /// <summary>
        /// Отправитель
        /// </summary>
        public PACKAGE_EDParties_infoSender sender { get; set; }

        [XmlArray("recipients")]
        [XmlArrayItem("recipient")]
        public PACKAGE_EDParties_infoRecipient[] recipients { get; set; }
    }

    public class PACKAGE_EDParties_infoRecipient
    {
        public PACKAGE_EDParties_infoRecipientParty_edo party_edo { get; set; }
        public PACKAGE_EDParties_infoRecipientUser_edo user_edo { get; set; }
    }

    public class PACKAGE_EDParties_infoSender : PACKAGE_EDParties_infoRecipient
    {
        /// <summary>
        /// Серийный номер сертификата подписи
        /// </summary>
        public string certificate_serial { get; set; }
    }

    public class PACKAGE_EDParties_infoRecipientParty_edo
    {
        /// <summary>
        /// Код организации
        /// </summary>
        public string party_code { get; set; }
    }

    public class PACKAGE_EDParties_infoRecipientUser_edo
    {
        /// <summary>
        /// Код пользователя
        /// </summary>
        public string user_code { get; set; }
    }

    public class PACKAGE_EDEd_info
    {
        /// <summary>
        /// Имя исходного файла в пакете
        /// </summary>
        public string original_file_name { get; set; }
    }
}
