/*
 * Tests StandartCertificate against certificates that CryptoFixture makes with openssl. It covers
 * subject fields from Russian OIDs, extension flags, load errors and chain checks. Being in the
 * Crypto collection, the class shares one fixture and its store entries, and it does not run in
 * parallel with other classes of that collection. Tests that need trust add a certificate to a
 * store only while their action runs.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CryptographyInterface;
using CryptographyStandart;
using Xunit;

namespace Security.Tests.Crypto
{
    [Collection("Crypto")]
    public class CertificateTests
    {
        private readonly CryptoFixture _fixture;

        public CertificateTests(CryptoFixture fixture)
        {
            _fixture = fixture;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LoadedCertificateGivesRussianSubjectFields(bool fromFile)
        {
            // The path and raw-bytes constructors must produce the same parsed subject.
            var path = _fixture.CrtPath("signer");
            var certificate = fromFile ? new StandartCertificate(path) : new StandartCertificate(File.ReadAllBytes(path));

            var subject = certificate.SubjectName;
            Assert.Equal("1027700132195", subject.OGRN);
            Assert.Equal("007707083893", subject.INN);
            Assert.Equal("12345678901", subject.SNILS);
            // The Token makes the common name unique per fixture, so a certificate left over from
            // another run cannot match.
            Assert.Equal($"Иванов Иван {_fixture.Token}", subject.CommonName);
            Assert.Equal("ООО Ромашка", subject.Organization);
            Assert.Equal("77 Москва", subject.State);
            Assert.Equal("portal-1", subject.UnstructuredName);
            // The serial number and expiry are compared with what X509Certificate2 read from the
            // same file.
            Assert.Equal(_fixture.Signer.SerialNumber, certificate.SerialNumber);
            Assert.Equal(_fixture.Signer.NotAfter, certificate.ValidTo);
        }

        [Fact]
        public void BrokenDataFailsWithLoadCertificateException()
        {
            // Three arbitrary bytes are not a certificate, and the load failure must surface as
            // LoadCertificateException.
            Assert.Throws<LoadCertificateException>(() => new StandartCertificate(new byte[] { 1, 2, 3 }));
        }

        [Theory]
        [InlineData("signer", true)]
        [InlineData("third", false)]
        public void RussianExtensionsGiveOidFlags(string name, bool qualified)
        {
            var certificate = new StandartCertificate(_fixture.CrtPath(name));

            // "signer" carries the extra key usages and extensions that mark it qualified. "third"
            // has none, so both flags are false and OIDs is 0.
            Assert.Equal(qualified, certificate.IsQualified);
            Assert.Equal(qualified, certificate.IsWorkingWithClient);
            Assert.Equal(qualified ? OIDsEnum.QualifiedCertificate : 0, certificate.OIDs);
        }

        [Fact]
        public void SelfSignedCertificateFailsCheckWithCodedText()
        {
            var result = new StandartCertificate(_fixture.CrtPath("third")).Check();

            // Status is a set of flags, and UntrustedRoot must be among them. The text must
            // contain the whole status as eight hex digits; for example, a status of 32 prints as
            // 0x00000020.
            Assert.True((result.Status & CertificateCheckResultStatus.UntrustedRoot) != 0, result.ToString());
            Assert.Contains($"[Код ошибки: 0x{(int)result.Status:X8}]", result.ToString());
        }

        [Fact]
        public void TrustedSelfSignedCertificateIsValid()
        {
            // Third is trusted only while it sits in Root, so Check(true) reports the single
            // success status and text.
            CryptoFixture.WithStore(StoreName.Root, _fixture.Third, () =>
            {
                var result = new StandartCertificate(_fixture.CrtPath("third")).Check(true);

                Assert.Equal(CertificateCheckResultStatus.Сертификат_верен, result.Status);
                Assert.Equal("Сертификат верен.", result.ToString());
            });
        }

        [Fact]
        public void CheckNamesFaultyIssuerOfTheChain()
        {
            // Builds a CA whose name contains the token, then a leaf it signs with serial 7 for 10
            // days. The CA goes into the intermediate authority store rather than Root, and the
            // check text must name it by serial number and subject.
            var ca = _fixture.Make("ca", "/CN=Test CA {" + _fixture.Token + "}", "-addext", "basicConstraints=critical,CA:TRUE",
                "-addext", "keyUsage=keyCertSign,cRLSign");
            var leafPath = Path.Combine(_fixture.Dir, "leaf.crt");
            CryptoFixture.Run("openssl", "req", "-newkey", "rsa:2048", "-nodes", "-subj", "/CN=Leaf", "-keyout", Path.Combine(_fixture.Dir, "leaf.key"),
                "-out", Path.Combine(_fixture.Dir, "leaf.csr"));
            CryptoFixture.Run("openssl", "x509", "-req", "-in", Path.Combine(_fixture.Dir, "leaf.csr"), "-CA", _fixture.CrtPath("ca"),
                "-CAkey", Path.Combine(_fixture.Dir, "ca.key"), "-set_serial", "7", "-days", "10", "-out", leafPath);

            CryptoFixture.WithStore(StoreName.CertificateAuthority, ca, () =>
            {
                var text = new StandartCertificate(leafPath).Check(true).ToString();

                Assert.Contains($"с серийным номером \"{ca.SerialNumber}\" из цепочки сертификата неверен", text);
                Assert.Contains("Test CA {" + _fixture.Token + "}", text);
            });
        }
    }
}
