/*
 * Builds the EDINF.XML metadata for one outgoing file. The sender block comes from the alternate
 * code and signing certificate, the single recipient from the participant the file was taken from,
 * and the file name from the file itself. The interaction type derived from the file's directory
 * then decides which extra preparation, if any, is applied.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Extensions.Sed2;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;

namespace CryptoPortal.Logic.Models.PackageEd
{
    /// <summary>
    /// Формирует метафайл EDINF.XML исходящего документа по отправителю (альт-код и сертификат подписи), участнику ЭДО
    /// и папке, из которой взят файл.
    /// </summary>
    public sealed class PackageEdFactory : IPackageEdFactory
    {
        public PACKAGE_ED GetPackageEd(OutcomeDocumentInfo outcomeDocInfo, string senderAltCode, X509Certificate2 senderCertificate)
        {
            var clientInteraction = outcomeDocInfo.ClientInteraction;
            // The sender party code is derived from senderAltCode by ToCompanyAltCode, while the
            // user code keeps senderAltCode unchanged. A null certificate leaves
            // certificate_serial null.
            var packageEd = new PACKAGE_ED
            {
                properties_ed = new PACKAGE_EDProperties_ed { document_type = new PACKAGE_EDProperties_edDocument_type() },
                parties_info = new PACKAGE_EDParties_info
                {
                    sender = new PACKAGE_EDParties_infoSender
                    {
                        party_edo = new PACKAGE_EDParties_infoRecipientParty_edo { party_code = senderAltCode.ToCompanyAltCode() },
                        user_edo = new PACKAGE_EDParties_infoRecipientUser_edo { user_code = senderAltCode },
                        certificate_serial = senderCertificate?.SerialNumber
                    },
                    recipients = new[]
                    {
                        new PACKAGE_EDParties_infoRecipient
                        {
                            // For an organization UserInfo is null, so the recipient's user_code
                            // becomes an empty string rather than null.
                            party_edo = new PACKAGE_EDParties_infoRecipientParty_edo { party_code = clientInteraction.OrganizationInfo.Code },
                            user_edo = new PACKAGE_EDParties_infoRecipientUser_edo { user_code = clientInteraction.UserInfo?.Code ?? string.Empty }
                        }
                    }
                },
                ed_info = new PACKAGE_EDEd_info { original_file_name = outcomeDocInfo.FileInfo.Name }
            };

            // Unknown and SED2 match no case, so the package keeps the empty document_type created
            // above.
            switch (clientInteraction.CalculateClientInteractionType(outcomeDocInfo.FileInfo.DirectoryName))
            {
                case ClientInteractionType.ReadyToRevise:
                    packageEd.PrepareToRevise();
                    break;
                case ClientInteractionType.ReadyToDailyRevise:
                    // A non-empty validation message stops building with a plain Exception
                    // carrying that text.
                    var validationError = outcomeDocInfo.ValidateAsReadyToDailyRevise();
                    if (!string.IsNullOrEmpty(validationError))
                        throw new Exception(validationError);
                    packageEd.PrepareToDailyRevise();
                    break;
                case ClientInteractionType.BankOfRussia:
                    packageEd.PrepareToRussiaBank();
                    break;
            }

            return packageEd;
        }
    }
}
