/*
 * Settings for sending outgoing documents, passed on to the archive builder, adding sender code
 * and certificate, TsaAddress, UseOcsp, compression and a size limit in MB.
 */
using System.Security.Cryptography.X509Certificates;

namespace CryptoPortal.Logic.DocumentsProcessing
{
    public class OutcomeDocumentProcessingOptions : DocumentProcessingOptionsBase
    {
        public string SenderAltCode { get; set; }
        public X509Certificate2 SenderCertificate { get; set; }
        public string TsaAddress { get; set; }
        public bool UseOcsp { get; set; }
        public int CompressionRatio { get; set; }
        public int MaxDocumentFileSizeMb { get; set; }
    }
}
