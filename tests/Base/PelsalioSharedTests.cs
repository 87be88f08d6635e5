/*
 * Tests the Pelsalio.Shared helpers through their public calls: stream and file hash comparison,
 * CSV splitting, zip round trips, lockers, execution wrappers, enum and attribute reflection, date
 * strings, file opening and a WCF message inspector. Each test builds its own inputs and checks
 * only observable results. Tests that depend on culture swap Thread.CurrentThread.CurrentCulture
 * and restore it in finally, so a failed assertion cannot leave another culture behind for later
 * tests on the same thread. Locker tests hold a lock on the test thread and probe it from
 * LongRunning tasks. A short Wait that must time out means the task is blocked, and a long Wait
 * that must succeed means it was released.
 */
#pragma warning disable xUnit1031 // lockers must be released on the thread that took them
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pelsalio.Shared;
using Pelsalio.Shared.Extensions;
using Pelsalio.Shared.Helpers;
using Pelsalio.Shared.Lockers;
using Pelsalio.Shared.WCF;
using Pelsalio.Shared.Zip;
using Xunit;

namespace Security.Tests.Base
{
    public class PelsalioSharedTests
    {
        /// <summary>
        /// The second case differs only in the last letter, which UTF-8 encodes as two bytes, so
        /// the two streams differ only near their end.
        /// </summary>
        [Theory]
        [InlineData("подпись", "подпись", true)]
        [InlineData("подпись", "подписи", false)]
        public void CompareHash_compares_stream_contents(string first, string second, bool equal)
        {
            using (var a = new MemoryStream(Encoding.UTF8.GetBytes(first)))
            using (var b = new MemoryStream(Encoding.UTF8.GetBytes(second)))
                Assert.Equal(equal, DataProcessing.CompareHash(a, b));
        }

        [Fact]
        public void CompareHash_of_files_and_a_missing_file()
        {
            // A GUID-named folder keeps runs apart, and Delete(true) in finally removes it with
            // its files even when an assertion fails.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            try
            {
                var one = Path.Combine(dir.FullName, "1.bin");
                var two = Path.Combine(dir.FullName, "2.bin");
                File.WriteAllBytes(one, new byte[] { 1, 2, 3 });
                File.WriteAllBytes(two, new byte[] { 1, 2, 3 });

                // Two files holding the same three bytes compare as true. A FileInfo for a file
                // that was never written must raise FileNotFoundException rather than return
                // false.
                Assert.True(DataProcessing.CompareHash(new FileInfo(one), new FileInfo(two)));
                Assert.Throws<FileNotFoundException>(() =>
                    DataProcessing.CompareHash(new FileInfo(one), new FileInfo(Path.Combine(dir.FullName, "none"))));
            }
            finally { dir.Delete(true); }
        }

        [Fact]
        public void ReadCsv_splits_lines_in_the_given_encoding()
        {
            // The bytes are encoded and decoded with code page 1251, so the Cyrillic headers come
            // back intact only if ReadCsv decodes with the encoding it is given.
            var encoding = Encoding.GetEncoding(1251);
            // Traced: "\r\n" and a lone "\n" both end a line, the empty middle line gives one
            // empty field, and the quoted value is split at its inner ';' because quotes get no
            // special handling. The trailing newline adds no fourth row.
            var data = encoding.GetBytes("ИНН;Наименование\r\n\r\n7701;ООО \"Ромашка; и К\"\n");

            var rows = DataProcessing.ReadCsv(data, encoding, ';');

            Assert.Equal(new[] { "ИНН", "Наименование" }, rows[0]);
            Assert.Equal(new[] { "" }, rows[1]);
            Assert.Equal(new[] { "7701", "ООО \"Ромашка", " и К\"" }, rows[2]);
            Assert.Equal(3, rows.Count);
            // Empty input gives no rows at all, not one row with an empty field.
            Assert.Empty(DataProcessing.ReadCsv(new byte[0], encoding, ';'));
        }

        [Fact]
        public void Zip_round_trip_keeps_contents_and_folders_in_names()
        {
            // The two "письмо.txt" entries differ only by folder, so the round trip must keep
            // folder prefixes in the names, or one entry would replace the other in the resulting
            // dictionary.
            var files = new Dictionary<string, byte[]>
            {
                { "EDINF.XML", Encoding.UTF8.GetBytes("<edinf/>") },
                { "docs/письмо.txt", Encoding.UTF8.GetBytes("текст") },
                { "old/письмо.txt", Encoding.UTF8.GetBytes("старый текст") },
            };

            // Names go in the OEM code page of the culture (866 on a Russian system).
            var saved = Thread.CurrentThread.CurrentCulture;
            // The culture covers both ZipFiles and UnzipFile, so names are written and read with
            // the same code page. The finally restores it even if either call throws.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            Dictionary<string, byte[]> unzipped;
            try { unzipped = ZipHelper.UnzipFile(ZipHelper.ZipFiles(files)); }
            finally { Thread.CurrentThread.CurrentCulture = saved; }

            // Keys are sorted ordinally on both sides so the check ignores the order in which
            // UnzipFile returns entries. Contents are then matched name by name.
            Assert.Equal(files.Keys.OrderBy(k => k, StringComparer.Ordinal), unzipped.Keys.OrderBy(k => k, StringComparer.Ordinal));
            foreach (var file in files)
                Assert.Equal(file.Value, unzipped[file.Key]);
        }

        /// <summary>
        /// Each entry is a factory, so every theory case gets a new locker. The read-write case
        /// hands out only the Write side of a fresh ReadWriteSlim.
        /// </summary>
        public static TheoryData<string, Func<ISingleLocker>> ExclusiveLockers => new TheoryData<string, Func<ISingleLocker>>
        {
            { "monitor", Lockers.Monitor },
            { "spin", Lockers.MonitorSpin },
            { "rw-write", () => Lockers.ReadWriteSlim().Write },
        };

        [Theory]
        [MemberData(nameof(ExclusiveLockers))]
        public void Exclusive_locker_blocks_others_until_disposed(string kind, Func<ISingleLocker> create)
        {
            var locker = create();
            var held = locker.Lock();

            // LongRunning asks for a dedicated thread, so the contender does not queue behind pool
            // threads and its Lock call really meets the held lock.
            var other = Task.Factory.StartNew(() => { using (locker.Lock()) { } }, TaskCreationOptions.LongRunning);
            // Still running after 150 ms counts as blocked. After the release, 3000 ms leaves room
            // for scheduling delays.
            Assert.False(other.Wait(150), kind);

            held.Dispose();
            Assert.True(other.Wait(3000), kind);
        }

        [Fact]
        public void ReadWriteSlim_lets_readers_share_and_keeps_writers_out()
        {
            var locker = Lockers.ReadWriteSlim();
            var reading = locker.Read.Lock();

            // A second reader must finish while the first read lock is still held, because readers
            // share. A writer started next must stay blocked until the read lock is disposed.
            Assert.True(Task.Factory.StartNew(() => { using (locker.Read.Lock()) { } }, TaskCreationOptions.LongRunning).Wait(3000));
            var writer = Task.Factory.StartNew(() => { using (locker.Write.Lock()) { } }, TaskCreationOptions.LongRunning);
            Assert.False(writer.Wait(150));

            reading.Dispose();
            Assert.True(writer.Wait(3000));

            // On ReadWriteEmpty, taking Write twice on one thread and Read from another all
            // proceed, so its lockers are expected never to block.
            var empty = Lockers.ReadWriteEmpty();
            using (empty.Write.Lock())
            using (empty.Write.Lock())
                Assert.True(Task.Factory.StartNew(() => { using (empty.Read.Lock()) { } }, TaskCreationOptions.LongRunning).Wait(3000));
        }

        [Fact]
        public void ExecutionWrapper_runs_finally_and_catch_handlers()
        {
            var log = new List<string>();
            Func<int> failing = () => throw new InvalidOperationException("x");

            // WithFinally returns the function's value (5) and runs the finally action. With a
            // throwing function the action still runs and the exception still propagates, so
            // "finally" is logged twice.
            Assert.Equal(5, ExecutionWrapper.WithFinally(() => 5, () => log.Add("finally")));
            Assert.Throws<InvalidOperationException>(() => ExecutionWrapper.WithFinally(failing, () => log.Add("finally")));
            // WithCatch hands the exception to the handler and then rethrows. WithCatchSilent
            // hands it over and swallows it, which is why that call needs no Assert.Throws.
            Assert.Throws<InvalidOperationException>(() => ExecutionWrapper.WithCatch(failing, ex => log.Add("catch " + ex.Message)));
            ExecutionWrapper.WithCatchSilent(() => failing(), ex => log.Add("silent " + ex.Message));

            // The exact list shows that each handler ran once, in call order.
            Assert.Equal(new[] { "finally", "finally", "catch x", "silent x" }, log);
        }

        /// <summary>
        /// The three members cover a Description with an XmlValue, a Description with
        /// Browsable(false), and no attributes at all.
        /// </summary>
        public enum Kind
        {
            [Description("Входящий"), AttributeHelper.XmlValue("in")]
            Income,
            [Description("Исходящий"), Browsable(false)]
            Outcome,
            Draft,
        }

        /// <summary>
        /// Card gives properties the same split: one with a description only, and one with a
        /// description that is also hidden from browsing.
        /// </summary>
        public class Card
        {
            [Description("Номер")]
            public string Number { get; set; }

            [Description("Служебное"), Browsable(false)]
            public string Hidden { get; set; }
        }

        [Fact]
        public void EnumHelper_uses_descriptions_and_browsable()
        {
            // Draft has no Description, so both description lookups fall back to the member name.
            Assert.Equal("Входящий", Kind.Income.GetDescription());
            Assert.Equal("Draft", Kind.Draft.GetDescription());
            Assert.Equal("Draft", EnumHelper.GetEnumDescription(Kind.Draft));
            // ToList on the enum type leaves out Outcome, the member marked Browsable(false).
            Assert.Equal(new Enum[] { Kind.Income, Kind.Draft }, typeof(Kind).ToList().Select(v => (Enum)v));

            // GetEnumValues still lists Outcome by its description. The third item, for Draft,
            // which has no Description, is null rather than a pair.
            var pairs = EnumHelper.GetEnumValues(typeof(Kind)).Cast<Pair<string, Enum>>().ToList();
            Assert.Equal(new[] { "Входящий", "Исходящий" }, pairs.Take(2).Select(p => p.Key));
            Assert.Null(pairs[2]);

            // FromString matches member names case-sensitively, so "outcome" raises
            // ArgumentException.
            Assert.Equal(Kind.Outcome, EnumHelper.FromString<Kind>("Outcome"));
            Assert.Throws<ArgumentException>(() => EnumHelper.FromString<Kind>("outcome"));
        }

        [Fact]
        public void AttributeHelper_reads_enum_and_property_attributes()
        {
            // An XmlValue is returned only where the attribute is present. Outcome has none and
            // gives null.
            Assert.Equal("in", AttributeHelper.GetXmlValueByEnumValue(Kind.Income));
            Assert.Null(AttributeHelper.GetXmlValueByEnumValue(Kind.Outcome));
            Assert.Equal("Исходящий", AttributeHelper.GetDescriptionByEnumValue(Kind.Outcome));
            Assert.False(AttributeHelper.GetBrowsableByEnumValue(Kind.Outcome));
            Assert.True(AttributeHelper.GetBrowsableByEnumValue(Kind.Draft));

            // Lookups by property expression, by type and name, and by PropertyInfo all agree. An
            // unknown name gives an empty string instead of an exception.
            Assert.Equal("Номер", AttributeHelper.GetDescription<Card, string>(c => c.Number));
            Assert.Equal("Номер", AttributeHelper.GetDescription(typeof(Card), "Number"));
            Assert.Equal("", AttributeHelper.GetDescription(typeof(Card), "Missing"));
            var hidden = typeof(Card).GetProperty("Hidden");
            Assert.Equal("Служебное", AttributeHelper.GetDescription(hidden));
            // With the second argument true, the Browsable(false) property yields "" instead of
            // its description.
            Assert.Equal("", AttributeHelper.GetDescription(hidden, true));
            // GetFields returns both properties, the hidden one included, and the test expects
            // declaration order.
            Assert.Equal(new[] { "Number", "Hidden" }, AttributeHelper.GetFields(typeof(Card)).Select(p => p.Name));
        }

        /// <summary>
        /// th-TH defaults to the Thai Buddhist calendar and ar-SA to the Um Al Qura calendar, so
        /// formatting with the current culture would give another year or date. ru-RU serves as a
        /// Gregorian baseline.
        /// </summary>
        [Theory]
        [InlineData("ru-RU")]
        [InlineData("th-TH")]
        [InlineData("ar-SA")]
        public void Date_strings_do_not_depend_on_the_culture(string culture)
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                var date = new DateTime(2024, 3, 5);
                // 5 March 2024 becomes "20240305" (yyyyMMdd) and parses back. "050324" read as
                // ddMMyy is 05.03.24, the same date.
                Assert.Equal("20240305", date.GetDateString());
                Assert.Equal(date, date.GetDateString().GetDateFromYYYYMMDD());
                Assert.Equal(date, "050324".GetDateFromDDMMYY());
            }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }

        [Fact]
        public void FileHelper_opens_or_creates_and_finds_the_start_folder()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".queue");
            try
            {
                // The first call creates the file. The second must open the same file with its two
                // bytes intact rather than truncate it.
                using (var created = FileHelper.OpenOrCreateFile(path, 10))
                    created.Write(new byte[] { 7, 8 }, 0, 2);
                using (var opened = FileHelper.OpenOrCreateFile(path, 10))
                    Assert.Equal(2, opened.Length);
            }
            finally { File.Delete(path); }

            // GetStartPath is checked only to name a folder that exists.
            Assert.True(Directory.Exists(FileHelper.GetStartPath()));
        }

        /// <summary>
        /// The canned reply uses the same urn:test namespace, because WCF matches the EchoResponse
        /// and EchoResult elements by the contract namespace.
        /// </summary>
        [ServiceContract(Namespace = "urn:test")]
        public interface IEcho
        {
            [OperationContract]
            string Echo(string text);
        }

        [Fact]
        public void Wcf_inspector_hands_on_the_request_text_and_the_request_still_goes_out()
        {
            using (var server = new TestHttpServer())
            {
                // Respond ignores the request and always returns one SOAP 1.1 envelope.
                // BasicHttpBinding speaks SOAP 1.1, hence text/xml.
                server.Respond = _ => (200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(
                    "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                    "<EchoResponse xmlns=\"urn:test\"><EchoResult>ответ</EchoResult></EchoResponse></s:Body></s:Envelope>"));
                string seen = null;
                var factory = new ChannelFactory<IEcho>(new BasicHttpBinding(), new EndpointAddress(server.Url + "/echo"));
                factory.Endpoint.Behaviors.Add(new InspectorBehavior(text => seen = text));
                // Abort in finally tears the factory down without a graceful Close, which would
                // throw on a faulted factory.
                try
                {
                    var result = factory.CreateChannel().Echo("запрос");

                    Assert.Equal("ответ", result);
                    // The request text is checked both as the inspector passed it on and as it
                    // reached the server, showing that inspection did not stop the message.
                    Assert.Contains("запрос", seen);
                    Assert.Contains("запрос", server.BodyText);
                }
                finally { factory.Abort(); }
            }
        }
    }
}
