/*
 * Abstract base for certificates. Subclasses supply every certificate property plus the protected
 * check, OID-string and show implementations. The public Check and Show methods only forward to
 * CheckImpementation and ShowImpementation, so callers stay on the ICommonCertificate contract
 * while each subclass decides how the work is done.
 */
using System;

namespace CryptographyInterface
{
	/// <summary>
	/// Основа сертификата; наследники предоставляют данные сертификата, проверку и показ.
	/// </summary>
	public abstract class CommonCertificate : ICommonCertificate
	{
		public abstract string SubjectNameString { get; }

		/// <summary>
		/// A new SubjectName is parsed from SubjectNameString on every read, so callers that need
		/// several fields should keep the returned object rather than read the property repeatedly.
		/// </summary>
		public SubjectName SubjectName => new SubjectName(SubjectNameString);

		public abstract string SerialNumber { get; }

		public abstract bool Valid { get; }

		public abstract DateTime ValidFrom { get; }

		public abstract DateTime ValidTo { get; }

		public abstract byte[] RawData { get; }

		public abstract OIDsEnum OIDs { get; }

		public abstract bool IsWorkingWithClient { get; }

		public abstract bool IsQualified { get; }

		public abstract bool IsWorkingWithFSFR { get; }

		[Obsolete("Используйте флаги OIDs")]
		public abstract bool HasEnhancedUsage(string oid);

		public abstract string GetSubject { get; }

		public CertificateCheckResult Check(bool offline = false)
		{
			// Check itself has no default behavior, so the offline flag reaches the subclass
			// unchanged.
			return CheckImpementation(offline);
		}

		public void Show()
		{
			ShowImpementation();
		}

		protected abstract CertificateCheckResult CheckImpementation(bool offline);

		protected abstract string GetOIDsString();

		protected abstract void ShowImpementation();
	}
}
