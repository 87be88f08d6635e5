/*
 * Immutable pair of a document's direction and number, both fixed at construction and not checked
 * for null.
 */
using CryptoPortal.Logic.Enums;

namespace CryptoPortal.Logic.Models
{
    public sealed class AttachmentDocInfo
    {
        public AttachmentDocInfo(DocDirectionType docDirection, string docNum)
        {
            DocDirection = docDirection;
            DocNum = docNum;
        }

        public DocDirectionType DocDirection { get; }

        public string DocNum { get; }
    }
}
