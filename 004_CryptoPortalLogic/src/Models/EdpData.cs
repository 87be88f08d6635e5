using CryptoPortal.Logic.Models.PackageEd.MetaFile;
using System.Collections.Generic;

namespace CryptoPortal.Logic.Models
{
    public sealed class EdpData
    {
        /// <summary>
        /// Only SendFile and PackageEd are required; the other two are optional.
        /// </summary>
        public PACKAGE_ED PackageEd { get; set; }
        public CpFileData SendFile { get; set; }
        public List<CpFileData> SendFileSig { get; set; } //[НЕОБЯЗАТЕЛЬНО]  если документ подписан квалифицированной ЭП
        public CpFileData SendPrintForm { get; set; } //[НЕОБЯЗАТЕЛЬНО]  ПФ документа в мнемонике формы 0409510
    }
}
