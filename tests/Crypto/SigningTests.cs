/*
 * Tests the signing and encryption adapter and the signing service with certificates from the
 * shared "Crypto" fixture. The cases cover attached and detached signatures, co-signatures,
 * tampered content, an untrusted signer, encryption to several recipients, and CMS output decoded
 * with SignedCms. Each test builds its own adapter through Adapter, which picks the signer by
 * serial number. CountingReporter wraps the reporter hook, so a test can assert how many delegates
 * the adapter routed through it over a whole round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CryptographyInterface;
using CryptographyStandart;
using TorveFen.Threading;
using Xunit;

namespace Security.Tests.Crypto
{
    /// <summary>
    /// Tests in one xunit collection share the fixture instance and never run in parallel with each
    /// other.
    /// </summary>
    [Collection("Crypto")]
    public class SigningTests
    {
        private readonly CryptoFixture _fixture;
        /// <summary>
        /// xunit creates a new class instance per test, so each test signs different content; the
        /// Cyrillic text gives multi-byte UTF-8.
        /// </summary>
        private readonly byte[] _data = Encoding.UTF8.GetBytes("Документ для подписи " + Guid.NewGuid());

        public SigningTests(CryptoFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>Runs the delegate at once and counts the calls, as a UI reporter would marshal them.</summary>
        private class CountingReporter : IReporter
        {
            public int Calls;

            /// <summary>
            /// Runs the delegate synchronously on the calling thread and hands its return value
            /// back, so the adapter sees the same result as a direct call.
            /// </summary>
            public object Invoke(Delegate method, params object[] args)
            {
                Calls++;
                return method.DynamicInvoke(args);
            }
        }

        /// <summary>
        /// A null reporter selects the parameterless constructor; the signing certificate is then
        /// chosen by the serial number of the given certificate.
        /// </summary>
        private StandartCryptoAdapter Adapter(X509Certificate2 signer, IReporter reporter = null)
        {
            var adapter = reporter == null ? new StandartCryptoAdapter() : new StandartCryptoAdapter(reporter);
            adapter.SetSignCertificate(signer.SerialNumber);
            return adapter;
        }

        /// <summary>
        /// Sorting makes the comparison independent of the order in which the adapter reports
        /// signers.
        /// </summary>
        private static string[] Serials(List<ICommonCertificate> certificates) =>
            certificates.Select(c => c.SerialNumber).OrderBy(s => s).ToArray();

        /// <summary>
        /// Three cases: attached without reporter, detached without reporter, and attached with
        /// reporter.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void SignedDataVerifiesWithItsSigner(bool detached, bool withReporter)
        {
            var reporter = new CountingReporter();
            var adapter = Adapter(_fixture.Signer, withReporter ? reporter : null);
            List<ICommonCertificate> signers;

            if (detached)
            {
                // A detached signature carries no content, so the data is passed again for
                // verification and there is no returned content to compare.
                adapter.VerifyDetached(adapter.SignDetached(_data), _data, out signers);
            }
            else
            {
                Assert.Equal(_data, adapter.Verify(adapter.Sign(_data), out signers));
            }

            Assert.Equal(new[] { _fixture.Signer.SerialNumber }, Serials(signers));
            // With a reporter, one call is expected across both Sign and Verify; without one, the
            // counter is never handed to the adapter and stays at zero.
            Assert.Equal(withReporter ? 1 : 0, reporter.Calls);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CoSignatureAddsSecondSigner(bool detached)
        {
            var first = Adapter(_fixture.Signer);
            var second = Adapter(_fixture.Second);
            List<ICommonCertificate> signers;

            // The second adapter adds its signature on top of the first one: detached, it receives
            // the first signature alongside the data; attached, it re-signs the already signed
            // message with true.
            if (detached)
                second.VerifyDetached(second.SignDetached(_data, first.SignDetached(_data)), _data, out signers);
            else
                Assert.Equal(_data, second.Verify(second.Sign(first.Sign(_data), true), out signers));

            Assert.Equal(new[] { _fixture.Signer.SerialNumber, _fixture.Second.SerialNumber }.OrderBy(s => s), Serials(signers));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ChangedByteOrUntrustedSignerFailsWithInvalidSign(bool detached)
        {
            var adapter = Adapter(_fixture.Signer);
            var untrusted = Adapter(_fixture.Third);
            var changed = (byte[])_data.Clone();
            // Flips the lowest bit of byte 3 in a copy, so the data checked differs from the data
            // signed by one bit.
            changed[3] ^= 1;

            if (detached)
            {
                Assert.Throws<InvalidSignException>(() => adapter.VerifyDetached(adapter.SignDetached(_data), changed));
                Assert.Throws<InvalidSignException>(() => untrusted.VerifyDetached(untrusted.SignDetached(_data), _data));
            }
            else
            {
                var signed = adapter.Sign(_data);
                // Finds where the content sits inside the encoded message, so the flip lands in
                // the signed content and not in the structure or signature bytes; if the content
                // starts at offset 60, byte 63 changes.
                var at = IndexOf(signed, _data);
                signed[at + 3] ^= 1;
                Assert.Throws<InvalidSignException>(() => adapter.Verify(signed));
                // Signing with the Third certificate succeeds; only verification is expected to
                // reject it.
                Assert.Throws<InvalidSignException>(() => untrusted.Verify(untrusted.Sign(_data)));
            }
        }

        [Fact]
        public void SignWithoutCertificateFails()
        {
            // No SetSignCertificate call precedes Sign here.
            Assert.Throws<SignException>(() => new StandartCryptoAdapter().Sign(_data));
        }

        [Fact]
        public void EncryptedDataDecryptsForEachRecipient()
        {
            var store = new StandartCertificateStore(StoreName.My);
            var reporter = new CountingReporter();
            // The collection initializer adds both certificates to the adapter's existing
            // Recipients list.
            var adapter = new StandartCryptoAdapter(reporter)
            {
                Recipients = { store.FindCertificate(_fixture.Signer.SerialNumber), store.FindCertificate(_fixture.Third.SerialNumber) }
            };

            var encrypted = adapter.Encrypt(_data);

            // GetRecipients reads the recipient serials from the encrypted message; both must be
            // listed in any order.
            Assert.Equal(new[] { _fixture.Signer.SerialNumber, _fixture.Third.SerialNumber }.OrderBy(s => s),
                adapter.GetRecipients(encrypted).OrderBy(s => s));
            Assert.Equal(_data, adapter.Decrypt(encrypted));
            // One reporter call is expected across Encrypt, GetRecipients and Decrypt together.
            Assert.Equal(1, reporter.Calls);

            // A recipient whose certificate and key are in the local machine's store.
            var machine = _fixture.MakeInStore("machine", $"/CN=Сервер {_fixture.Token}/C=RU", StoreLocation.LocalMachine);
            // The finally block removes the machine-store certificate even when an assertion
            // fails, so it does not outlive the test.
            try
            {
                var machineAdapter = new StandartCryptoAdapter { Recipients = { new StandartCertificateStore(StoreName.My, StoreLocation.LocalMachine).FindCertificate(machine.SerialNumber) } };
                Assert.Equal(_data, machineAdapter.Decrypt(machineAdapter.Encrypt(_data)));
            }
            finally
            {
                CryptoFixture.Remove(machine, StoreLocation.LocalMachine);
            }
        }

        [Fact]
        public void EncryptWithoutRecipientsFails()
        {
            Assert.Throws<EncryptException>(() => new StandartCryptoAdapter().Encrypt(_data));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ServiceSignaturesVerify(bool detached)
        {
            var service = new CryptographyService();
            var storeCertificate = new StandartCertificateStore(StoreName.My).FindStandartCertificate(_fixture.Signer.SerialNumber);

            foreach (var signature in new[]
                     {
                         service.GetSign(_data, storeCertificate, detached),
                         service.GetSignWithTsp(_data, _fixture.Signer, "http://127.0.0.1:1/tsp", false, detached)
                     })
            {
                // A detached signature must be given the content and the detached flag before
                // Decode; an attached one yields its content from the message.
                var cms = detached ? new SignedCms(new ContentInfo(_data), true) : new SignedCms();
                cms.Decode(signature);
                // Passing true checks the signature value only, not the certificate chain.
                cms.CheckSignature(true);
                Assert.Equal(_data, cms.ContentInfo.Content);
                Assert.Equal(_fixture.Signer.SerialNumber, cms.SignerInfos[0].Certificate.SerialNumber);
            }
        }

        [Fact]
        public void ServiceRefusesEmptyData()
        {
            // Empty input is rejected with ArgumentException before any signing.
            Assert.Throws<ArgumentException>(() => new CryptographyService().GetSign(new byte[0], _fixture.Signer, false));
        }

        /// <summary>
        /// Returns the first offset where needle occurs in haystack, checking each window of
        /// needle's length; a 10-byte haystack and 4-byte needle try offsets 0 to 6 before
        /// throwing.
        /// </summary>
        private static int IndexOf(byte[] haystack, byte[] needle)
        {
            for (var i = 0; i + needle.Length <= haystack.Length; i++)
                if (haystack.Skip(i).Take(needle.Length).SequenceEqual(needle))
                    return i;
            throw new InvalidOperationException("content not found");
        }
    }
}
