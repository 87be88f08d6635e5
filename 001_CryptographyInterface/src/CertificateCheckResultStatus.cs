/*
 * Flag set for a certificate check result, where one value can combine several problems. Because
 * Сертификат_верен is zero, compare a status to it with == (as
 * CertificateDataTable.AddCertificateRow does), since HasFlag with a zero value is always true.
 * Any other status is non-zero and can be tested bit by bit with the & operator.
 */
using System;

namespace CryptographyInterface
{
	/// <summary>
	/// Статус проверки сертификата. Каждое значение, кроме <see cref="Сертификат_верен"/>, - отдельный бит;
	/// совпадающие по имени значения равны значениям X509ChainStatusFlags.
	/// </summary>
	[Flags]
	public enum CertificateCheckResultStatus
	{
		Сертификат_верен = 0,
		NotTimeValidAfterTo = 0x1,
		NotTimeNested = 0x2,
		Revoked = 0x4,
		NotSignatureValid = 0x8,
		NotValidForUsage = 0x10,
		UntrustedRoot = 0x20,
		RevocationStatusUnknown = 0x40,
		Cyclic = 0x80,
		InvalidExtension = 0x100,
		InvalidPolicyConstraints = 0x200,
		InvalidBasicConstraints = 0x400,
		InvalidNameConstraints = 0x800,
		HasNotSupportedNameConstraint = 0x1000,
		HasNotDefinedNameConstraint = 0x2000,
		HasNotPermittedNameConstraint = 0x4000,
		HasExcludedNameConstraint = 0x8000,
		PartialChain = 0x10000,
		CtlNotTimeValid = 0x20000,
		CtlNotSignatureValid = 0x40000,
		CtlNotValidForUsage = 0x80000,
		NotTimeValidBeforeFrom = 0x200000,
		OfflineRevocation = 0x1000000,
		NoIssuanceChainPolicy = 0x2000000,
		Неопознанная_ошибка = 0x40000000
	}
}
