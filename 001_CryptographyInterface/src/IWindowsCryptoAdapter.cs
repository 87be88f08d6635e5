/*
 * Contract for CMS signing, co-signing, encryption, decryption and verification over byte arrays.
 * The methods take only data. The signer is held in SignCertificate, which can also be set by
 * serial number through SetSignCertificate, and the recipients are held in Recipients. The
 * overloads with an out parameter also return the signers' certificates. GetRecipients reads
 * recipient identifiers from encrypted data.
 */
using System.Collections.Generic;

namespace CryptographyInterface
{
	/// <summary>
	/// Подпись, проверка подписи и шифрование сообщений CMS.
	/// </summary>
	public interface IWindowsCryptoAdapter
	{
		List<ICommonCertificate> Recipients { get; set; }

		ICommonCertificate SignCertificate { get; set; }

		void SetSignCertificate(string serialNumber);

		byte[] Sign(byte[] dataToSign);

		byte[] Sign(byte[] dataToSign, bool coSign);

		byte[] SignDetached(byte[] dataToSign);

		byte[] SignDetached(byte[] dataToSign, byte[] detachedSign);

		byte[] SignWithIncludeEndEntityOnly(byte[] dataToSign, bool coSign);

		byte[] SignDetachedTSP(byte[] dataToSign, string sta);

		byte[] SignDetachedTSP(byte[] dataToSign, byte[] detachedSign, string sta);

		byte[] Encrypt(byte[] dataToEncrypt);

		byte[] Decrypt(byte[] dataToDecrypt);

		byte[] Verify(byte[] dataToVerify);

		byte[] Verify(byte[] dataToVerify, out List<ICommonCertificate> signersCertificates);

		void VerifyDetached(byte[] dataToVerify, byte[] originalData);

		void VerifyDetached(byte[] dataToVerify, byte[] originalData, out List<ICommonCertificate> signersCertificates);

		List<string> GetRecipients(byte[] dataToDecrypt);
	}
}
