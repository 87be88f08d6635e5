using System.Security.Cryptography.X509Certificates;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;

namespace CryptoPortal.Logic.Models.PackageEd
{
    /// <summary>
    /// Формирование метафайла пакета ЭД для исходящего файла
    /// </summary>
    public interface IPackageEdFactory
    {
        PACKAGE_ED GetPackageEd(OutcomeDocumentInfo outcomeDocInfo, string senderAltCode, X509Certificate2 senderCertificate);
    }
}
