/*
 * Turns X509Chain building into the project's certificate check result. Build runs the chain under
 * a revocation policy. For every chain element that carries status entries, it records one
 * CheckChainElement holding the combined status flags, a text description and the element's
 * certificate. A chain that builds successfully leaves that list empty. ConvertStatus maps each
 * chain status flag onto CertificateCheckResultStatus.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CryptographyInterface;
using CertificateCheckResult = CryptographyInterface.CertificateCheckResult;

namespace CryptographyStandart
{
    /// <summary>
    /// Результат проверки сертификата.
    /// </summary>
    public class StandartCertificateCheckResult : CertificateCheckResult
    {
        /// <summary>
        /// The parameter type makes CheckedCertificate a StandartCertificate, which the cast in
        /// Build relies on.
        /// </summary>
        internal StandartCertificateCheckResult(StandartCertificate checkedCertificate) : base(checkedCertificate)
        {
        }

        internal void Build(bool offline)
        {
            // Revocation is checked for every element except the root. Offline uses only cached
            // revocation data, while online may download it within a 30-second retrieval timeout.
            // NoFlag means no chain error is ignored.
            X509Chain chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationFlag = X509RevocationFlag.ExcludeRoot,
                    RevocationMode = offline ? X509RevocationMode.Offline : X509RevocationMode.Online,
                    UrlRetrievalTimeout = new TimeSpan(0, 0, 30),
                    VerificationFlags = X509VerificationFlags.NoFlag
                }
            };

            bool valid = chain.Build(((StandartCertificate)CheckedCertificate).Certificate);
            // When Build returns true nothing is recorded; below, elements without status entries
            // are skipped.
            if (!valid)
            {
                foreach (X509ChainElement chainElement in chain.ChainElements)
                {
                    if (chainElement.ChainElementStatus.Length == 0)
                        continue;
                    // All status values of one element are ORed together, for example Revoked and
                    // NotTimeValid on one element give one combined value, and each status adds
                    // one description line.
                    CertificateCheckResultStatus summStatus = 0;
                    StringBuilder resultDescr = new StringBuilder();
                    foreach (X509ChainStatus status in chainElement.ChainElementStatus)
                    {
                        CertificateCheckResultStatus resultStatus = ConvertStatus(status.Status, chainElement.Certificate.NotBefore);
                        summStatus |= resultStatus;
                        // When the OS text is only a generic unknown-error message, in English or
                        // Russian, and the mapped value is a named member, the member name is used
                        // instead, with underscores shown as spaces. Otherwise the OS text is kept
                        // without trailing line breaks.
                        if ((status.StatusInformation.Contains("Unknown error") ||
                             status.StatusInformation.Contains("Неизвестная ошибка")) &&
                            Enum.IsDefined(typeof(CertificateCheckResultStatus), resultStatus))
                        {
                            resultDescr.AppendFormat("{0}.", resultStatus.ToString().Replace('_', ' '));
                        }
                        else
                        {
                            resultDescr.Append(status.StatusInformation.TrimEnd('\r', '\n'));
                        }
                        // Each line ends with the error code string for that status and CRLF; the
                        // final TrimEnd removes the last break.
                        resultDescr.AppendFormat(" {0}\r\n", CertificateCheckResult.ErrorCodeString(resultStatus));
                    }

                    // The element's certificate is wrapped in a new StandartCertificate, so its
                    // usage flags are derived as well.
                    invalidChainElements.Add(new CheckChainElement(summStatus, resultDescr.ToString().TrimEnd('\r', '\n'), new StandartCertificate(chainElement.Certificate)));
                }
            }
        }

        /// <summary>
        /// Приведение встроенного типа ошибки сертификата к внутреннему перечислению
        /// </summary>
        private static CertificateCheckResultStatus ConvertStatus(X509ChainStatusFlags statusFlag, DateTime validForm)
        {
            // The switch compares whole values, so a status holding exactly one listed flag maps
            // to its namesake. NoError, any unlisted flag or a combined value falls to the default
            // member.
            switch (statusFlag)
            {
                case X509ChainStatusFlags.CtlNotSignatureValid:
                    return CertificateCheckResultStatus.CtlNotSignatureValid;
                case X509ChainStatusFlags.CtlNotTimeValid:
                    return CertificateCheckResultStatus.CtlNotTimeValid;

                case X509ChainStatusFlags.CtlNotValidForUsage:
                    return CertificateCheckResultStatus.CtlNotValidForUsage;

                case X509ChainStatusFlags.Cyclic:
                    return CertificateCheckResultStatus.Cyclic;

                case X509ChainStatusFlags.HasExcludedNameConstraint:
                    return CertificateCheckResultStatus.HasExcludedNameConstraint;

                case X509ChainStatusFlags.HasNotDefinedNameConstraint:
                    return CertificateCheckResultStatus.HasNotDefinedNameConstraint;

                case X509ChainStatusFlags.HasNotPermittedNameConstraint:
                    return CertificateCheckResultStatus.HasNotPermittedNameConstraint;

                case X509ChainStatusFlags.HasNotSupportedNameConstraint:
                    return CertificateCheckResultStatus.HasNotSupportedNameConstraint;

                case X509ChainStatusFlags.InvalidBasicConstraints:
                    return CertificateCheckResultStatus.InvalidBasicConstraints;

                case X509ChainStatusFlags.InvalidExtension:
                    return CertificateCheckResultStatus.InvalidExtension;

                case X509ChainStatusFlags.InvalidNameConstraints:
                    return CertificateCheckResultStatus.InvalidNameConstraints;

                case X509ChainStatusFlags.InvalidPolicyConstraints:
                    return CertificateCheckResultStatus.InvalidPolicyConstraints;

                case X509ChainStatusFlags.NoIssuanceChainPolicy:
                    return CertificateCheckResultStatus.NoIssuanceChainPolicy;

                case X509ChainStatusFlags.NotSignatureValid:
                    return CertificateCheckResultStatus.NotSignatureValid;

                case X509ChainStatusFlags.NotTimeNested:
                    return CertificateCheckResultStatus.NotTimeNested;

                case X509ChainStatusFlags.NotTimeValid:
                    // NotTimeValid is split by comparing the element's NotBefore with local time.
                    // A NotBefore of tomorrow gives NotTimeValidBeforeFrom, while a NotBefore of
                    // last year on an expired certificate gives NotTimeValidAfterTo.
                    return validForm > DateTime.Now ? CertificateCheckResultStatus.NotTimeValidBeforeFrom : CertificateCheckResultStatus.NotTimeValidAfterTo;

                case X509ChainStatusFlags.NotValidForUsage:
                    return CertificateCheckResultStatus.NotValidForUsage;

                case X509ChainStatusFlags.OfflineRevocation:
                    return CertificateCheckResultStatus.OfflineRevocation;

                case X509ChainStatusFlags.PartialChain:
                    return CertificateCheckResultStatus.PartialChain;

                case X509ChainStatusFlags.RevocationStatusUnknown:
                    return CertificateCheckResultStatus.RevocationStatusUnknown;

                case X509ChainStatusFlags.Revoked:
                    return CertificateCheckResultStatus.Revoked;

                case X509ChainStatusFlags.UntrustedRoot:
                    return CertificateCheckResultStatus.UntrustedRoot;

                default:
                    return CertificateCheckResultStatus.Неопознанная_ошибка;
            }
        }
    }
}
