/*
 * Holds print form entries that are read from or written to XML under a PrintFormsInfo root, and
 * finds an entry by document id.
 */
using CryptoPortal.Logic.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace CryptoPortal.Models
{
    [XmlRoot(ElementName = "PrintFormsInfo")]
    public sealed class PrintFormsInfo
    {
        /// <summary>
        /// Each entry becomes its own PrintForm element directly under the root, with no wrapping
        /// list element.
        /// </summary>
        [XmlElement(ElementName = "PrintForm")]
        public List<PrintFormInfo> PrintForms { get; set; }

        public PrintFormsInfo()
        {
            PrintForms = new List<PrintFormInfo>();
        }

        /// <summary>
        /// Returns the first entry whose DocUniqueId matches ignoring case, or null when none
        /// matches.
        /// </summary>
        public PrintFormInfo this[string docId] => PrintForms.FirstOrDefault(x => string.Equals(x.DocUniqueId, docId, System.StringComparison.InvariantCultureIgnoreCase));
    }
}
