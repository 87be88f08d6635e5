/*
 * Builds an outgoing document's archive; callers treat HasErrors as a failure and take the bytes
 * from LastSuccessfulFileProcessingResult.
 */
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.PackageEd.MetaFile;

namespace CryptoPortal.Logic.EdtArchiveBuilder
{
    public interface IEdtArchiveBuilder
    {
        EdtArchiveBuildingResult Build(OutcomeDocumentInfo outcomeDocument, byte[] content, PACKAGE_ED packageEd, OutcomeDocumentProcessingOptions options, IExtendedTimedLogger extLog);
    }
}
