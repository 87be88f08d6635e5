using CryptoPortal.Logic.Exceptions;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace CryptoPortal.Logic.Extensions
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Проверить, что узел существует и содержит непустое значение
        /// </summary>
        /// <param name="node">Узел XML</param>
        private static bool HasValueFromXmlNode(XmlNode node)
        {
            // Text that is only whitespace counts as empty.
            var hasValue = false;
            if (node != null)
                hasValue = node.InnerText.Trim() != "";
            return hasValue;
        }

        /// <summary>
        /// Создать менеджер пространств имен для указанного префикса
        /// </summary>
        /// <param name="node">Узел или документ XML</param>
        /// <param name="prefix">Префикс пространства имен</param>
        private static XmlNamespaceManager GetNamespaceManager(XmlNode node, string prefix)
        {
            string namespaceUri;
            XmlNameTable nameTable;
            // A document takes its namespace from the root element, any other node from itself.
            // The prefix is bound to that URI so the XPath can use it.
            if (node is XmlDocument document)
            {
                nameTable = document.NameTable;
                namespaceUri = document.DocumentElement.NamespaceURI;
            }
            else
            {
                nameTable = node.OwnerDocument.NameTable;
                namespaceUri = node.NamespaceURI;
            }

            var namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace(prefix, namespaceUri);
            return namespaceManager;
        }

        /// <summary>
        /// Проверить, что тэг по XPath в XML-файле содержит значение
        /// </summary>
        /// <param name="pathToFile">Путь до XML-файла</param>
        /// <param name="xPath">XPath тэга</param>
        /// <param name="prefix">Префикс пространства имен</param>
        public static bool CheckTagValueInXmlFile(this string pathToFile, string xPath, string prefix)
        {
            bool hasValue;
            var xml = new XmlDocument();
            using (var fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
            {
                xml.Load(fileStream);
                // Only the empty string skips the namespace manager. The XPath must then carry no
                // prefixes.
                if (prefix == "")
                {
                    var node = xml.SelectSingleNode(xPath);
                    hasValue = HasValueFromXmlNode(node);
                }
                else
                {
                    var namespaceManager = GetNamespaceManager(xml, prefix);
                    var node = xml.SelectSingleNode(xPath, namespaceManager);
                    hasValue = HasValueFromXmlNode(node);
                }
            }
            return hasValue;
        }

        /// <summary>
        /// Получить имя корневого элемента XML-файла
        /// </summary>
        /// <param name="pathToFile">Путь до XML-файла</param>
        public static string GetXmlDocumentElementName(this string pathToFile)
        {
            var xml = new XmlDocument();
            using (var fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
            {
                xml.Load(fileStream);
                return xml.DocumentElement.Name;
            }
        }

        /// <summary>
        /// Проверить, является ли XML-файл документом XBRL
        /// </summary>
        /// <param name="pathToFile">Путь до XML-файла</param>
        public static bool CheckXbrlInXmlFile(this string pathToFile)
        {
            var isXbrl = false;
            var xml = new XmlDocument();
            using (var fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
            {
                xml.Load(fileStream);
                var rootElement = xml.DocumentElement;
                // The qualified name is compared, so the match depends on the root using the xbrli
                // prefix, not on its namespace URI.
                if (rootElement.Name.ToLower() == "xbrli:xbrl")
                    isXbrl = true;
            }
            return isXbrl;
        }

        /// <summary>
        /// Проверить корректность XML против XML-схемы
        /// </summary>
        /// <param name="xml">Xml-документ</param>
        /// <param name="xsdPath">Путь до файла схемы</param>
        private static void CheckSchemas(XmlDocument xml, string xsdPath)
        {
            try
            {
                var rootElement = xml.DocumentElement;
                if (rootElement == null)
                {
                    throw new Exception("Ошибка: Отсутствует корневой тэг в метафайле");
                }
                // The schema is registered under the root's namespace. With no handler, Validate
                // throws on the first error, which is rethrown below as a plain Exception. Other
                // exceptions pass through unchanged.
                xml.Schemas.Add(rootElement.NamespaceURI, xsdPath);
                xml.Validate(null);
            }
            catch (XmlSchemaException e)
            {
                throw new Exception($"Метафайл не соответствует схеме.\n\r{e.Message}\n\r{e.StackTrace}");
            }
        }

        /// <summary>
        /// Проверить корректность XML против XML-схемы
        /// </summary>
        /// <param name="xmlString">xmlString</param>
        /// <param name="xsdPath">Путь до файла схемы</param>
        public static void CheckSchemas(this string xmlString, string xsdPath)
        {
            var xml = new XmlDocument();
            xml.LoadXml(xmlString);
            CheckSchemas(xml, xsdPath);
        }
    }
}
