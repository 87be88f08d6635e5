/*
 * Turns one outgoing file into a nested archive. The file is size-checked and signed. The file,
 * its signature and the serialized PACKAGE_ED metadata are zipped into an inner package, which is
 * then zipped alone as the outer archive. Any failure, including exceptions, is returned as
 * ErrorMessage instead of being thrown, and IsSuccessful is set only after the last step.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;
using CryptoPortal.Logic.Services;

namespace CryptoPortal.Logic.EdtArchiveBuilder
{
    /// <summary>
    /// Строит edt-архив исходящего документа: файл, его открепленная подпись (.sig) и метафайл EDINF.XML
    /// упаковываются в edp-архив, а тот - в edt-архив.
    /// </summary>
    public sealed class EdtArchiveBuilder : IEdtArchiveBuilder
    {
        private const string MetaFileName = "EDINF.XML";

        private readonly ISignatureService _signatureService;

        public EdtArchiveBuilder(ISignatureService signatureService)
        {
            _signatureService = signatureService ?? throw new ArgumentNullException(nameof(signatureService));
        }

        public EdtArchiveBuildingResult Build(OutcomeDocumentInfo outcomeDocument, byte[] content, PACKAGE_ED packageEd, OutcomeDocumentProcessingOptions options, IExtendedTimedLogger extLog)
        {
            var result = new EdtArchiveBuildingResult();
            var fileName = outcomeDocument.FileInfo.Name;
            try
            {
                // The limit is in megabytes and compared in bytes with long arithmetic. With a 5
                // Mb limit, a file over 5,242,880 bytes is rejected before signing.
                if (content.LongLength > options.MaxDocumentFileSizeMb * 1024L * 1024L)
                {
                    result.ErrorMessage = $"Размер файла {fileName} превышает {options.MaxDocumentFileSizeMb} Мб";
                    return result;
                }

                // Without a TSA address, a plain signature is made with the .NET certificate. With
                // one, the timestamped path needs the same certificate as a CAPICOM object.
                var sign = string.IsNullOrEmpty(options.TsaAddress)
                    ? _signatureService.GetSign(content, options.SenderCertificate, true)
                    : _signatureService.GetSignWithTsp(content, GetCapicomCertificate(options), options.TsaAddress, options.UseOcsp, true);
                // This is overwritten after each stage, so after a later failure it still holds
                // the signature or inner package produced last.
                result.LastSuccessfulFileProcessingResult = sign;
                extLog?.Log("Время подписи файла " + fileName);

                // For report.xml the inner package holds report.xml, report.xml.sig and EDINF.XML,
                // with the metadata as UTF-8 bytes.
                var edp = new ArrayList
                {
                    new CpFileData(fileName, content),
                    new CpFileData(fileName + ".sig", sign),
                    new CpFileData(MetaFileName, Encoding.UTF8.GetBytes(packageEd.Serialize()))
                }.Zip(options.CompressionRatio);
                result.LastSuccessfulFileProcessingResult = edp;
                extLog?.Log("Время формирования edp-пакета для файла " + fileName);

                // The outer archive has one entry named after the file without its extension, for
                // example report.edp.
                result.LastSuccessfulFileProcessingResult = new ArrayList
                {
                    new CpFileData(Path.GetFileNameWithoutExtension(fileName) + ".edp", edp)
                }.Zip(options.CompressionRatio);
                extLog?.Log("Время формирования edt-архива для файла " + fileName);

                result.IsSuccessful = true;
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Подпись со штампом времени делается через CAdESCOM, которому нужен сертификат CAPICOM.
        /// </summary>
        private static CAPICOM.ICertificate GetCapicomCertificate(OutcomeDocumentProcessingOptions options)
        {
            var certificate = new CAPICOM.CertificateClass();
            // The sender certificate's DER bytes are handed to Import as a Base64 string.
            certificate.Import(Convert.ToBase64String(options.SenderCertificate.GetRawCertData()));
            return certificate;
        }
    }
}
