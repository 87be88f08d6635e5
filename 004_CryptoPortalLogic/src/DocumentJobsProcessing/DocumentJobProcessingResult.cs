/*
 * Result of checking one send job: the job info, which is never null, and whether the job must be
 * checked again, which is true only while it is pending.
 */
using System;
using CryptoPortal.Logic.Models;

namespace CryptoPortal.Logic.DocumentJobsProcessing
{
    public sealed class DocumentJobProcessingResult
    {
        public DocumentJobInfo DocumentJobInfo { get; }
        public bool IsReprocessingRequired { get; }

        public DocumentJobProcessingResult(DocumentJobInfo documentJob, bool isReprocessingRequired)
        {
            DocumentJobInfo = documentJob ?? throw new ArgumentNullException(nameof(documentJob));
            IsReprocessingRequired = isReprocessingRequired;
        }
    }
}
