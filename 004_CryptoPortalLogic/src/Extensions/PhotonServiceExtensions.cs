/*
 * Downloads a document package from the Photon service by id and unpacks it in two stages. The
 * outer archive holds an .EDP archive, which holds EDINF.XML metadata, the sent file and its
 * signatures. The metadata names the sent file, so it must be parsed first. Any failure other than
 * PhotonServiceExceptions is wrapped in one.
 */
using CryptoPortal.Logic.Exceptions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CryptoPortal.Logic.Extensions
{
    /// <summary>
    ///     Класс - расширение <see cref="IPhotonService"/>
    /// </summary>
    public static class PhotonServiceExtensions
    {
        public static async Task<EdpData> LoadEdPackage(this IPhotonService photonService, string documentId)
        {
            try
            {
                // Guid.Parse throws FormatException for a malformed id, which is wrapped below
                // like any other failure.
                var edtArchive = await photonService.GetEdt(Guid.Parse(documentId));
                var zipResult = edtArchive.EdtZip.Unzip();
                var edpData = zipResult.First(z => z.Name.ToUpper().EndsWith(".EDP"));

                zipResult = edpData.Data.Unzip();
                edpData = zipResult.First(z => z.Name.ToUpper() == "EDINF.XML");
                var xmlString = Encoding.UTF8.GetString(edpData.Data);
                var packageEd = PACKAGE_ED.Deserialize(xmlString);
                var originalFileName = packageEd.ed_info.original_file_name.ToLower();
                // Both names are lowercased, so the match ignores case. First throws if no entry
                // matches, and that is also wrapped.
                var sendFile = zipResult.First(z => z.Name.ToLower().Equals(originalFileName));
                var sendFileSig = zipResult.Where(x => x.Name.EndsWith(".sig", StringComparison.InvariantCultureIgnoreCase)).ToList();

                return new EdpData
                {
                    PackageEd = packageEd,
                    SendFile = sendFile,
                    SendFileSig = sendFileSig
                };
            }
            catch (PhotonServiceExceptions)
            {
                // Rethrown as is so a service error is not wrapped twice.
                throw;
            }
            catch (Exception e)
            {
                throw new PhotonServiceExceptions("Ошибка загрузки Ed пакета", e);
            }
        }
    }
}
