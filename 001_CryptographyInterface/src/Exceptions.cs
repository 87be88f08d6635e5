/*
 * Defines the exception types for the library's cryptographic operations: encryption, decryption,
 * signing, signature verification, store access, certificate loading, certificate checking and
 * certificate request creation. Every type derives from CryptoException except
 * CertificateNotFoundException, which derives from CertificateStoreException, so a handler for
 * store errors also catches a missing certificate. Each type takes a message, or a message with an
 * inner exception. Where a type also takes only an inner exception, a fixed Russian message naming
 * the failed operation is passed to the base.
 */
using System;

namespace CryptographyInterface
{
	public class EncryptException : CryptoException
	{
		public EncryptException(string message) : base(message)
		{ }

		/// <summary>
		/// Wraps a lower-level failure under a fixed message, so callers see which operation failed
		/// while the original stays available as InnerException.
		/// </summary>
		public EncryptException(Exception innerException) : base("Ошибка при шифровании", innerException)
		{ }

		public EncryptException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class DecryptException : CryptoException
	{
		public DecryptException(string message) : base(message)
		{ }

		/// <summary>
		/// Same pattern as EncryptException, with a message naming decryption.
		/// </summary>
		public DecryptException(Exception innerException) : base("Ошибка при дешифровании.", innerException)
		{ }

		public DecryptException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class SignException : CryptoException
	{
		public SignException(string message) : base(message)
		{ }

		public SignException(Exception innerException) : base("Ошибка при простановке подписи.", innerException)
		{ }

		public SignException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class VerifyException : CryptoException
	{
		public VerifyException(string message) : base(message)
		{ }

		public VerifyException(Exception innerException) : base("Ошибка при проверке подписи.", innerException)
		{ }

		public VerifyException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class CertificateStoreException : CryptoException
	{
		public CertificateStoreException(string message) : base(message)
		{ }

		/// <summary>
		/// Used when access to a store fails; catching this type also catches
		/// CertificateNotFoundException.
		/// </summary>
		public CertificateStoreException(Exception innerException) : base("Ошибка при обращении к справочнику сертификатов.", innerException)
		{ }

		public CertificateStoreException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	/// <summary>
	/// Has no constructor taking only an inner exception, so every instance needs an explicit
	/// message.
	/// </summary>
	public class CertificateNotFoundException : CertificateStoreException
	{
		public CertificateNotFoundException(string message) : base(message)
		{ }

		public CertificateNotFoundException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class LoadCertificateException : CryptoException
	{
		public LoadCertificateException(string message) : base(message)
		{ }

		public LoadCertificateException(Exception innerException) : base("Ошибка при загрузке сертификата.", innerException)
		{ }

		public LoadCertificateException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class CheckCertificateException : CryptoException
	{
		public CheckCertificateException(string message) : base(message)
		{ }

		public CheckCertificateException(Exception innerException) : base("Ошибка при проверке сертификата.", innerException)
		{ }

		public CheckCertificateException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	public class CSRException : CryptoException
	{
		public CSRException(string message) : base(message)
		{ }

		/// <summary>
		/// The fixed message names the creation of a certificate reissue request.
		/// </summary>
		public CSRException(Exception innerException) : base("Ошибка при создании запроса на перевыпуск сертификата.", innerException)
		{ }

		public CSRException(string message, Exception innerException) : base(message, innerException)
		{ }
	}
}
