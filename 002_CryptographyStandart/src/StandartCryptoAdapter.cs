/*
 * Signs, verifies, encrypts and decrypts byte arrays as CMS messages through the .NET Pkcs
 * classes, and makes timestamped CAdES-T signatures through CAdESCOM. The public signing overloads
 * only choose flags and forward to the private Sign, SignWithIncludeEndEntityOnly and SignTSP
 * methods, which share the same argument checks. Results depend on state set beforehand: a signing
 * certificate for signing and Recipients for Encrypt. When a reporter is given, the private-key
 * steps (computing a signature and decrypting) run through its Invoke instead of being called
 * directly. Failures inside the work are rethrown wrapped in the adapter's own exception types.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using CAdESCOM;
using CAPICOM;
using CryptographyInterface;
using TorveFen.Threading;

namespace CryptographyStandart
{
    public class StandartCryptoAdapter : IWindowsCryptoAdapter
    {
        /// <summary>
        /// Optional. It is null when the parameterless constructor is used, and then
        /// ComputeSignature and Decrypt run directly on the calling thread.
        /// </summary>
        private readonly IReporter _reporter;
        /// <summary>
        /// Certificates used by Encrypt. Each entry must be a StandartCertificate, because Encrypt
        /// casts every item to that type.
        /// </summary>
        private List<ICommonCertificate> _recipients = new List<ICommonCertificate>();
        /// <summary>
        /// Used by Sign and SignWithIncludeEndEntityOnly. SignTSP uses _signCertificateCAPICOM
        /// instead, which only SetSignCertificate sets, so the SignCertificate setter alone does
        /// not enable SignDetachedTSP.
        /// </summary>
        private X509Certificate2 _signCertificate;
        private ICertificate _signCertificateCAPICOM;

        public StandartCryptoAdapter()
        {
        }

        public StandartCryptoAdapter(IReporter reporter)
        {
            _reporter = reporter;
        }

        public List<ICommonCertificate> Recipients
        {
            get { return _recipients; }
            set { _recipients = value; }
        }

        public ICommonCertificate SignCertificate
        {
            // A new wrapper is made on each read, so two reads give different objects over the
            // same certificate.
            get { return new StandartCertificate(_signCertificate); }
            // Any value that is not a StandartCertificate throws InvalidCastException here.
            set { _signCertificate = ((StandartCertificate)value).Certificate; }
        }

        /// <summary>
        /// Looks up the same serial number in the personal (My) store twice: once for the .NET
        /// certificate and once for the CAPICOM one. This lets both signing paths use one
        /// certificate.
        /// </summary>
        public void SetSignCertificate(string serialNumber)
        {
            var store = new StandartCertificateStore(StoreName.My);
            _signCertificate = ((StandartCertificate)store.FindCertificate(serialNumber)).Certificate;
            _signCertificateCAPICOM = store.FindCAPICOMCert(serialNumber);
        }

        public byte[] Sign(byte[] dataToSign)
        {
            return Sign(dataToSign, false);
        }

        /// <summary>
        /// With coSign true, dataToSign must be an encoded attached signed message, and the new
        /// signature is added to its signers.
        /// </summary>
        public byte[] Sign(byte[] dataToSign, bool coSign)
        {
            return Sign(dataToSign, coSign, false, null);
        }

        public byte[] SignDetached(byte[] dataToSign)
        {
            return SignDetached(dataToSign, null);
        }

        /// <summary>
        /// Passing an existing detached signature makes this a co-signature over the same data;
        /// with null, a new detached signature is made.
        /// </summary>
        public byte[] SignDetached(byte[] dataToSign, byte[] detachedSign)
        {
            return Sign(dataToSign, detachedSign != null, true, detachedSign);
        }

        public byte[] SignWithIncludeEndEntityOnly(byte[] dataToSign, bool coSign)
        {
            return SignWithIncludeEndEntityOnly(dataToSign, coSign, false, null);
        }

        public byte[] SignDetachedTSP(byte[] dataToSign, string sta)
        {
            return SignDetachedTSP(dataToSign, null, sta);
        }


        /// <summary>
        /// Follows the same co-sign rule as SignDetached, but the result is a CAdES-T signature
        /// timestamped by the service at sta.
        /// </summary>
        public byte[] SignDetachedTSP(byte[] dataToSign, byte[] detachedSign, string sta)
        {
            return SignTSP(dataToSign, detachedSign != null, detachedSign, sta);
        }

        public byte[] Encrypt(byte[] dataToEncrypt)
        {
            // Argument and recipient checks come before the try, so their exceptions reach the
            // caller as thrown rather than wrapped.
            if (dataToEncrypt == null)
                throw new ArgumentNullException("dataToEncrypt");
            if (dataToEncrypt.Length == 0)
                throw new EncryptException("Невозможно зашифровать пустой набор данных.");
            if (_recipients.Count == 0)
                throw new EncryptException("Не заданы получатели шифруемого сообщения.");

            try
            {
                //Установка шаблона сообщения

                var envelopedCms = new EnvelopedCms(new ContentInfo(dataToEncrypt));
                var recipients = new CmsRecipientCollection();
                // The foreach casts each recipient, so an ICommonCertificate of another type
                // throws InvalidCastException, which the catch below wraps into EncryptException.
                foreach (StandartCertificate recipient in _recipients)
                    recipients.Add(new CmsRecipient(recipient.Certificate));

                envelopedCms.Encrypt(recipients);

                var ret = envelopedCms.Encode();
                return ret;
            }
            catch (Exception exc)
            {
                throw new EncryptException(exc);
            }
        }

        public byte[] Decrypt(byte[] dataToDecrypt)
        {
            if (dataToDecrypt == null)
            {
                throw new ArgumentNullException("dataToDecrypt");
            }

            if (dataToDecrypt.Length == 0)
            {
                throw new EncryptException("Невозможно расшифорвать пустой набор данных.");
            }

            try
            {
                var envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(dataToDecrypt);

                if (_reporter == null)
                    Decrypt(envelopedCms);
                else
                    _reporter.Invoke(new DecryptDelegate(Decrypt), envelopedCms);

                // Decrypting replaces the message's content with the plaintext, so the ContentInfo
                // read here is the decrypted data.
                return envelopedCms.ContentInfo.Content;
            }
            catch (Exception exc)
            {
                throw new DecryptException(exc);
            }
        }

        public byte[] Verify(byte[] dataToVerify)
        {
            List<ICommonCertificate> signersCertificates;
            return Verify(dataToVerify, out signersCertificates);
        }

        /// <summary>
        /// Returns the attached content and lists one certificate per signer, in SignerInfos order.
        /// </summary>
        public byte[] Verify(byte[] dataToVerify, out List<ICommonCertificate> signersCertificates)
        {
            if (dataToVerify == null)
                throw new ArgumentNullException("dataToVerify");
            if (dataToVerify.Length == 0)
                throw new EncryptException("Невозможно проверить подпись пустого набора данных.");

            try
            {
                var signedCms = new SignedCms();
                signedCms.Decode(dataToVerify);
                // Passing false checks the signature and also validates each signer's certificate
                // chain, so an untrusted, expired or revoked signer fails.
                signedCms.CheckSignature(false);

                signersCertificates = new List<ICommonCertificate>(signedCms.SignerInfos.Count);
                foreach (SignerInfo signer in signedCms.SignerInfos)
                    signersCertificates.Add(new StandartCertificate(signer.Certificate));

                var ret = signedCms.ContentInfo.Content;
                return ret;
            }
            catch (CryptographicException e)
            {
                // A CryptographicException, from decoding or from CheckSignature, becomes
                // InvalidSignException; any other failure becomes VerifyException below.
                throw new InvalidSignException(e);
            }
            catch (Exception exc)
            {
                throw new VerifyException(exc);
            }
        }

        public void VerifyDetached(byte[] dataToVerify, byte[] originalData)
        {
            List<ICommonCertificate> dummy;
            VerifyDetached(dataToVerify, originalData, out dummy);
        }

        /// <summary>
        /// originalData is only null-checked. It must be the exact bytes that were signed, since
        /// the signature is checked against them and not against content inside dataToVerify.
        /// </summary>
        public void VerifyDetached(byte[] dataToVerify, byte[] originalData, out List<ICommonCertificate> signersCertificates)
        {
            if (dataToVerify == null)
                throw new ArgumentNullException("dataToVerify");
            if (dataToVerify.Length == 0)
                throw new EncryptException("Набор данных, подпись которого нужно проверить - пуст.");
            if (originalData == null)
                throw new ArgumentNullException("originalData");

            try
            {
                // true marks the message as detached, so Decode keeps the given content and
                // CheckSignature hashes originalData.
                var signedCms = new SignedCms(new ContentInfo(originalData), true);
                signedCms.Decode(dataToVerify);
                signedCms.CheckSignature(false);

                signersCertificates = new List<ICommonCertificate>(signedCms.SignerInfos.Count);
                foreach (SignerInfo signer in signedCms.SignerInfos)
                    signersCertificates.Add(new StandartCertificate(signer.Certificate));
            }
            catch (CryptographicException e)
            {
                throw new InvalidSignException(e);
            }
            catch (Exception exc)
            {
                throw new VerifyException(exc);
            }
        }

        /// <summary>
        /// Unlike Sign, this path uses CAdESCOM and the CAPICOM certificate, and it includes only
        /// the signer's own certificate in the message.
        /// </summary>
        private byte[] SignTSP(byte[] dataToSign, bool coSign, byte[] detachedSign, string tsa, int i = 1)
        {
            byte[] result = null;
            if (dataToSign == null)
            {
                throw new ArgumentNullException("dataToSign");
            }
            if (dataToSign.Length == 0)
            {
                throw new SignException("Невозможно подписать пустой набор данных.");
            }
            if (_signCertificateCAPICOM == null)
            {
                throw new SignException("Необходимо задать сертификат для подписи.");
            }

            try
            {
                CPSigner sig = new CPSignerClass();
                sig.Options = CAPICOM_CERTIFICATE_INCLUDE_OPTION.CAPICOM_CERTIFICATE_INCLUDE_END_ENTITY_ONLY;
                sig.Certificate = _signCertificateCAPICOM;
                sig.TSAAddress = tsa;
                var signedData = new CadesSignedDataClass();


                // The content is handed over in Base64 and decoded back to binary, so the signed
                // bytes are exactly dataToSign.
                signedData.ContentEncoding = CADESCOM_CONTENT_ENCODING_TYPE.CADESCOM_BASE64_TO_BINARY;
                signedData.Content = Convert.ToBase64String(dataToSign);

                string signedMessage;
                int j = 0;
                // Signing is tried up to five times, 100 ms apart. Failures one to four sleep and
                // retry; on the fifth, j reaches 5 and the exception is rethrown and wrapped into
                // SignException by the outer catch. At most 400 ms is spent waiting.
                while (true)
                {
                    try
                    {
                        if (coSign)
                        {
                            // Loading the existing detached signature together with its content
                            // lets CoSignCades add this signer to it. An exception here counts as
                            // a failed attempt and is retried.
                            signedData.VerifyCades(Convert.ToBase64String(detachedSign), CADESCOM_CADES_TYPE.CADESCOM_CADES_BES, true);
                            signedMessage = signedData.CoSignCades(sig, CADESCOM_CADES_TYPE.CADESCOM_CADES_T, CAdESCOM.CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);
                        }
                        else
                        {
                            // true requests a detached signature, so the returned message holds no
                            // content.
                            signedMessage = signedData.SignCades(sig, CADESCOM_CADES_TYPE.CADESCOM_CADES_T, true, CAdESCOM.CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        j++;
                        if (j >= 5) throw;
                        Thread.Sleep(100);
                    }
                }

                // The CAdESCOM result is Base64 text, converted back to the binary message
                // returned to the caller.
                result = Convert.FromBase64String(signedMessage);

                return result;
            }
            catch (Exception exc)
            {
                throw new SignException(exc);
            }
        }

        /// <summary>
        /// Builds one of four messages: a new attached signature, a co-signed attached message, a
        /// new detached signature, or a co-signed detached one.
        /// </summary>
        private byte[] Sign(byte[] dataToSign, bool coSign, bool detached, byte[] detachedSign)
        {
            if (dataToSign == null)
            {
                throw new ArgumentNullException("dataToSign");
            }
            if (dataToSign.Length == 0)
            {
                throw new SignException("Невозможно подписать пустой набор данных.");
            }
            if (_signCertificate == null)
            {
                throw new SignException("Необходимо задать сертификат для подписи.");
            }

            try
            {
                SignedCms signedCms;

                if (detached)
                {
                    signedCms = new SignedCms(new ContentInfo(dataToSign), true);
                    if (coSign)
                    {
                        // detachedSign must be non-null here; SignDetached sets coSign only when
                        // it is.
                        signedCms.Decode(detachedSign);
                        // Chain validation is skipped here, unlike in Verify; the existing signature
                        // is only checked cryptographically before another is added.
                        signedCms.CheckSignature(true);
                    }
                }
                else
                {
                    if (coSign)
                    {
                        signedCms = new SignedCms();
                        // Decoding the existing message restores its content, which the new
                        // signature then covers. In this case dataToSign is not signed as raw
                        // bytes.
                        signedCms.Decode(dataToSign);
                        signedCms.CheckSignature(true);
                    }
                    else
                        signedCms = new SignedCms(new ContentInfo(dataToSign));
                }

                var signer = new CmsSigner();
                // The signing time is added as a signed attribute, so the signature covers it.
                signer.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.Now));
                signer.Certificate = _signCertificate;

                // Either way the private-key operation is ComputeSignature; the reporter only
                // decides how it is invoked.
                if (_reporter == null)
                    ComputeSignature(signedCms, signer);
                else
                    _reporter.Invoke(new ComputeSignatureDelegate(ComputeSignature), signedCms, signer);
                // Encode returns the whole message with all its signers, old and new.
                return signedCms.Encode();
            }
            catch (Exception exc)
            {
                throw new SignException(exc);
            }
        }

        /// <summary>
        /// Identical to Sign except for the IncludeOption set below, which embeds only the signer's
        /// certificate and none of its chain.
        /// </summary>
        private byte[] SignWithIncludeEndEntityOnly(byte[] dataToSign, bool coSign, bool detached, byte[] detachedSign)
        {
            if (dataToSign == null)
            {
                throw new ArgumentNullException("dataToSign");
            }
            if (dataToSign.Length == 0)
            {
                throw new SignException("Невозможно подписать пустой набор данных.");
            }
            if (_signCertificate == null)
            {
                throw new SignException("Необходимо задать сертификат для подписи.");
            }

            try
            {
                SignedCms signedCms;

                if (detached)
                {
                    signedCms = new SignedCms(new ContentInfo(dataToSign), true);
                    if (coSign)
                    {
                        signedCms.Decode(detachedSign);
                        signedCms.CheckSignature(true);
                    }
                }
                else
                {
                    if (coSign)
                    {
                        signedCms = new SignedCms();
                        signedCms.Decode(dataToSign);
                        signedCms.CheckSignature(true);
                    }
                    else
                        signedCms = new SignedCms(new ContentInfo(dataToSign));
                }

                var signer = new CmsSigner();
                signer.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.Now));
                signer.IncludeOption = X509IncludeOption.EndCertOnly;
                signer.Certificate = _signCertificate;

                if (_reporter == null)
                    ComputeSignature(signedCms, signer);
                else
                    _reporter.Invoke(new ComputeSignatureDelegate(ComputeSignature), signedCms, signer);
                return signedCms.Encode();
            }
            catch (Exception exc)
            {
                throw new SignException(exc);
            }
        }

        private static void ComputeSignature(SignedCms signedCms, CmsSigner signer)
        {
            // false lets the crypto provider prompt the user, for example for a PIN, instead of
            // failing when it needs input.
            signedCms.ComputeSignature(signer, false);
        }

        /// <summary>
        /// Returns the serial number of each recipient identified by issuer and serial number, in
        /// RecipientInfos order. For a message sent to two such certificates, it returns two
        /// strings.
        /// </summary>
        public List<string> GetRecipients(byte[] dataToDecrypt)
        {
            if (dataToDecrypt == null)
            {
                throw new ArgumentNullException("dataToDecrypt");
            }

            if (dataToDecrypt.Length == 0)
            {
                throw new EncryptException("Невозможно получить информацию о получателях из пустого набора данных.");
            }

            try
            {
                var envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(dataToDecrypt);
                // Every exception thrown inside this try, including these CryptoExceptions, is
                // wrapped into DecryptException by the catch below.
                if (envelopedCms.RecipientInfos.Count == 0)
                {
                    throw new CryptoException("У данного сообщения отсутствуют получатели.");
                }

                var retValue = new List<string>();
                foreach (RecipientInfo recipient in envelopedCms.RecipientInfos)
                {
                    //получает тип идентификатора получателя
                    switch (recipient.RecipientIdentifier.Type)
                    {
                        case SubjectIdentifierType.IssuerAndSerialNumber:
                            retValue.Add(((X509IssuerSerial) recipient.RecipientIdentifier.Value).SerialNumber);
                            break;
                        case SubjectIdentifierType.SubjectKeyIdentifier:
                            // A recipient identified by subject key identifier has no serial
                            // number to return, so the whole call fails rather than skipping it.
                            throw new CryptoException(
                                $"Объекты принадлежащие к типу \"{recipient.RecipientIdentifier.Value.GetType()}\" не обрабатываются.");
                        case SubjectIdentifierType.Unknown:
                        case SubjectIdentifierType.NoSignature: 
                            throw new CryptoException("Тип индетификатора одного из получателей неизвестен.");
                    }
                }

                return retValue;
            }
            catch (Exception exc)
            {
                throw new DecryptException(exc);
            }
        }

        private static void Decrypt(EnvelopedCms envelopedCms)
        {
            // The personal stores' certificates (current user and local machine, where .NET Framework's
            // Decrypt() looks) are handed over: Mono's Decrypt() closes the store before reading them
            // and so never finds the recipient.
            var certificates = new X509Certificate2Collection();
            foreach (var storeLocation in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                var store = new X509Store(StoreName.My, storeLocation);
                store.Open(OpenFlags.ReadOnly);
                certificates.AddRange(store.Certificates);
                store.Close();
            }
            envelopedCms.Decrypt(certificates);
        }

        #region Nested type: ComputeSignatureDelegate

        /// <summary>
        /// Matches ComputeSignature, so the reporter's Invoke can call it with the message and
        /// signer as arguments.
        /// </summary>
        private delegate void ComputeSignatureDelegate(SignedCms signedCms, CmsSigner signer);

        #endregion

        #region Nested Types

        #region Nested type: DecryptDelegate

        /// <summary>
        /// Matches the static Decrypt overload, so the reporter's Invoke can call it with the
        /// decoded message.
        /// </summary>
        private delegate void DecryptDelegate(EnvelopedCms envelopedCms);

        #endregion

        #endregion
    }
}
