/*
 * Exception types for cryptographic operations. InvalidSignException derives from VerifyException
 * rather than directly from CryptoException. Its single-argument constructor that takes an
 * exception supplies the fixed message "Подпись неверна." and wraps the exception as the inner
 * one.
 */
using System;

namespace CryptographyInterface
{
	/// <summary>
	/// Корневая ошибка криптографических операций.
	/// </summary>
	public class CryptoException : Exception
	{
		public CryptoException(string message) : base(message)
		{ }

		public CryptoException(string message, Exception innerException) : base(message, innerException)
		{ }
	}

	/// <summary>
	/// Подпись криптографически неверна.
	/// </summary>
	public class InvalidSignException : VerifyException
	{
		public InvalidSignException(string message) : base(message)
		{ }

		public InvalidSignException(Exception innerException) : base("Подпись неверна.", innerException)
		{ }

		public InvalidSignException(string message, Exception innerException) : base(message, innerException)
		{ }
	}
}
