/*
 * Extension methods that load a reference-type object from an XML file, or write it to one,
 * through an XmlSerializer built for T.
 */
using System.IO;
using System.Xml.Serialization;

namespace CryptoPortal.Utils
{
    public static class XmlSerializationUtility
    {
        public static T DeserializeFromFileToObject<T>(this string filePath) where T : class
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            using (var sr = new StreamReader(filePath))
                return (T) xmlSerializer.Deserialize(sr);
        }

        public static void SerializeToXmlFile<T>(this T anyObject, string filePath) where T : class
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            // StreamWriter opened on a path creates the file or overwrites an existing one.
            using (var textWriter = new StreamWriter(filePath))
                xmlSerializer.Serialize(textWriter, anyObject);
        }
    }
}
