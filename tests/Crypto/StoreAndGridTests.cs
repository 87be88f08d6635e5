/*
 * Tests certificate lookup in the My store and the CertificateGridView control over certificates
 * from the shared "Crypto" fixture. Lookups cover spaced and lower-case serials, unknown serials,
 * listing, and search by subject name. The Grid subclass reads values straight from the inner
 * grid's cells and drives the filter box as a key press would, so the tests see what a user would
 * see after loading, filtering and switching options.
 */
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CryptographyInterface;
using CryptographyStandart;
using Xunit;

namespace Security.Tests.Crypto
{
    [Collection("Crypto")]
    public class StoreAndGridTests
    {
        private readonly CryptoFixture _fixture;
        private readonly StandartCertificateStore _store = new StandartCertificateStore(StoreName.My);

        public StoreAndGridTests(CryptoFixture fixture)
        {
            _fixture = fixture;
        }

        private class Grid : CertificateGridView
        {
            /// <summary>
            /// Reads the serial cell of every row in display order, so hidden or filtered rows are
            /// whatever the grid holds at that moment.
            /// </summary>
            public string[] Serials => gridView.Rows.Cast<DataGridViewRow>()
                .Select(r => (string)r.Cells["serialNumberColumn"].Value).ToArray();

            /// <summary>
            /// The as cast turns an empty or non-string cell into null instead of throwing.
            /// </summary>
            public string[] CheckResults => gridView.Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["isValidColumn"].Value as string).ToArray();

            /// <summary>Types into the filter box and presses Enter.</summary>
            public void TypeFilter(string text)
            {
                // Single throws unless exactly one TextBox is a direct child of the control.
                var box = Controls.OfType<TextBox>().Single();
                box.Text = text;
                // OnKeyPress is protected on Control, so reflection raises KeyPress with a
                // carriage return as the Enter key would.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(box, new object[] { new KeyPressEventArgs('\r') });
            }
        }

        private static Grid NewGrid()
        {
            // A control that is not placed on a form has no BindingContext, which data binding
            // needs to create rows.
            return new Grid { BindingContext = new BindingContext() };
        }

        [Fact]
        public void StoreFindsCertificateBySerialWrittenWithSpaces()
        {
            var serial = _fixture.Third.SerialNumber;
            // Splits the serial into two-character groups joined by spaces: "0A1B2C" becomes "0A
            // 1B 2C".
            var spaced = string.Join(" ", Enumerable.Range(0, serial.Length / 2).Select(i => serial.Substring(i * 2, 2)));

            // Lower case plus a dash before each group starting with 0 ("0a 1b 0c" becomes "0a
            // 1b-0c") must still resolve to the same upper-case serial.
            Assert.Equal(serial, _store.FindCertificate(spaced.ToLower().Replace(" 0", "-0")).SerialNumber);
        }

        [Fact]
        public void UnknownSerialFailsWithStoreName()
        {
            // The serial "00 11 22" is expected to be absent from the store.
            var e = Assert.Throws<CertificateNotFoundException>(() => _store.FindCertificate("00 11 22"));
            Assert.Contains(CommonCryptographyUtilities.GetFullStoreName(StoreName.My), e.Message);
        }

        [Fact]
        public void StoreListsCertificatesAndFindsThemBySubject()
        {
            // The first argument is the superset: the store's serials must include all three
            // fixture certificates.
            Assert.Subset(_store.GetCertificates().Select(c => c.SerialNumber).ToHashSet(),
                new[] { _fixture.Signer, _fixture.Second, _fixture.Third }.Select(c => c.SerialNumber).ToHashSet());

            // The subject is read from the signer's certificate file; Signer and Second are
            // expected to share it, and Third is not.
            var bySubject = _store.FindCertificatesBySubjectName(new StandartCertificate(_fixture.CrtPath("signer")).SubjectName);
            Assert.Equal(new[] { _fixture.Signer.SerialNumber, _fixture.Second.SerialNumber }.OrderBy(s => s),
                bySubject.Select(c => c.SerialNumber).OrderBy(s => s));
        }

        [Fact]
        public void GridShowsStoreOneRowPerSubjectWhenAsked()
        {
            using (var grid = NewGrid())
            {
                grid.LoadCertificates(_store);
                Assert.Subset(grid.Serials.ToHashSet(), new[] { _fixture.Signer.SerialNumber, _fixture.Second.SerialNumber, _fixture.Third.SerialNumber }.ToHashSet());

                // With unique subjects only one of Signer and Second remains; which one is left is
                // not asserted.
                grid.ShowOnlyUniqueSubjectNames = true;
                grid.LoadCertificates(_store);
                Assert.Single(grid.Serials, s => s == _fixture.Signer.SerialNumber || s == _fixture.Second.SerialNumber);
                Assert.Contains(_fixture.Third.SerialNumber, grid.Serials);
            }
        }

        [Fact]
        public void GridFilterShowsOnlyMatchingRowsAndKeepsCheckResults()
        {
            using (var grid = NewGrid())
            {
                grid.LoadCertificates(new[] { _fixture.Signer, _fixture.Third }.Select(c => _store.FindCertificate(c.SerialNumber)).ToList());
                grid.ShowCheckResults = true;

                // The token is upper-cased, and only Third's row is expected to match, so the
                // filter must ignore case.
                grid.TypeFilter("василёк " + _fixture.Token.ToUpper());
                Assert.Equal(new[] { _fixture.Third.SerialNumber }, grid.Serials);
                // The check column must show the same text as Check on Third's certificate.
                Assert.Equal(_store.FindCertificate(_fixture.Third.SerialNumber).Check().ToString(), grid.CheckResults.Single());

                grid.TypeFilter(_fixture.Signer.SerialNumber.Substring(0, 12));
                Assert.Equal(new[] { _fixture.Signer.SerialNumber }, grid.Serials);

                // An empty filter brings back both loaded rows.
                grid.TypeFilter("");
                Assert.Equal(2, grid.Serials.Length);

                // Open and Check from the menu over a list with no row do nothing.
                grid.TypeFilter("нет такого " + _fixture.Token);
                Assert.Empty(grid.Serials);
                // Clicks the private menu items with no row present; the test passes as long as
                // neither click throws.
                foreach (var item in new[] { "showCertificateMenuITem", "checkCertificateMenuItem" })
                    ((ToolStripMenuItem)typeof(CertificateGridView).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)).PerformClick();
            }
        }
    }
}
