/*
 * Runs an HttpServiceClient subclass against an in-process TestHttpServer. The server's Respond
 * delegate gets the request body and returns the status, content type and body to send back, and
 * the server records the method, raw URL, headers and body of the last request. The tests check
 * query and header encoding, JSON bodies, multipart uploads, streamed downloads and
 * HttpServiceException on error statuses. Each test gets a new server and client, and Dispose
 * stops the server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Cynodor.Shared.Api.Client;
using Cynodor.Shared.Api.Client.Utils;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace Security.Tests.Base
{
    public class HttpServiceClientTests : IDisposable
    {
        public class Doc
        {
            public string Name { get; set; }
            public long Size { get; set; }
        }

        private sealed class TestClient : HttpServiceClient
        {
            /// <summary>
            /// Gives the client a new HttpClient and settings pointing at the test server, with
            /// Timeout set to 10.
            /// </summary>
            public TestClient(string url) : base(new HttpClient(), Options.Create(new ApiSettings { Url = url, Timeout = 10 }))
            {
            }
        }

        private readonly TestHttpServer _server = new TestHttpServer();
        private readonly TestClient _client;

        public HttpServiceClientTests()
        {
            _client = new TestClient(_server.Url);
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Sends the same reply whatever the request body is.
        /// </summary>
        private void Answer(int status, string text) =>
            _server.Respond = _ => (status, "application/json", Encoding.UTF8.GetBytes(text));

        [Fact]
        public async Task Get_sends_query_and_headers_and_reads_json()
        {
            Answer(200, JsonConvert.SerializeObject(new Doc { Name = "акт.pdf", Size = 12 }));
            // The repeated key "state" must give two pairs in the query string, and the space and
            // colon in the date must be encoded as %20 and %3A.
            var args = new HttpQueryParameters { { "state", "new" }, { "state", "read" }, { "from", "2024-03-05 10:00" } };

            var doc = await _client.GetAsync<Doc>("/documents", args, new HttpQueryHeaders { { "X-Client", "cp" } });

            Assert.Equal("акт.pdf", doc.Name);
            Assert.Equal(12, doc.Size);
            Assert.Equal("GET", _server.Method);
            // The path the server sees begins with /api ahead of the requested path.
            Assert.Equal("/api/documents?state=new&state=read&from=2024-03-05%2010%3A00", _server.RawUrl);
            Assert.Equal("cp", _server.Headers["X-Client"]);
        }

        [Fact]
        public async Task Get_of_string_returns_the_raw_body()
        {
            // With string as the target type, the body is returned as is rather than decoded as
            // JSON, so the quotes are kept.
            Answer(200, "\"quoted\" text");

            Assert.Equal("\"quoted\" text", await _client.GetAsync<string>("/raw"));
            Assert.Equal("/api/raw", _server.RawUrl);
        }

        [Fact]
        public async Task Post_put_and_delete_send_method_and_json_body()
        {
            // An echo reply: the response body is the request body, so a POST round trip gives the
            // sent Doc back.
            _server.Respond = body => (200, "application/json", body);
            var sent = new Doc { Name = "письмо", Size = 3 };

            var echoed = await _client.PostAsync<Doc, Doc>("/jobs", sent);
            Assert.Equal("POST", _server.Method);
            Assert.Equal(sent.Name, echoed.Name);
            Assert.Equal(sent.Size, echoed.Size);

            await _client.PutAsync("/jobs/1", sent);
            Assert.Equal("PUT", _server.Method);
            Assert.Equal(sent.Name, JsonConvert.DeserializeObject<Doc>(_server.BodyText).Name);
            // StartsWith is used because a charset parameter may follow the media type.
            Assert.StartsWith("application/json", _server.Headers["Content-Type"]);

            await _client.DeleteAsync("/jobs/1", new HttpQueryHeaders { { "X-Reason", "test" } });
            Assert.Equal("DELETE", _server.Method);
            Assert.Equal("/api/jobs/1", _server.RawUrl);
            Assert.Equal("test", _server.Headers["X-Reason"]);
        }

        [Theory]
        [InlineData("scan.pdf", "application/pdf")]
        [InlineData("package.edt", null)]
        public async Task UploadFile_sends_a_multipart_file_part(string fileName, string contentType)
        {
            Answer(200, "{\"Name\":\"ok\",\"Size\":4}");
            var content = new byte[] { 0x50, 0x4B, 3, 4 };

            // Runs both the single-file and the multi-file upload, which are expected to use the
            // part names "file" and "files".
            foreach (var field in new[] { "file", "files" })
            {
                var result = field == "file"
                    ? await _client.UploadFileAsync<Doc>("/upload", new MemoryStream(content), fileName, content.Length)
                    : await _client.UploadFilesAsync<Doc>(HttpMethod.Post, "/upload", null, new[] { (fileName, (Stream)new MemoryStream(content), (long)content.Length) });

                Assert.Equal("ok", result.Name);
                Assert.Equal("POST", _server.Method);
                Assert.StartsWith("multipart/form-data", _server.Headers["Content-Type"]);
                // Code page 28591 (Latin-1) maps each byte to one character, so the binary file
                // bytes can be searched as text.
                var body = Encoding.GetEncoding(28591).GetString(_server.Body);
                Assert.Contains("name=" + field + ";", body);
                Assert.Contains("filename=" + fileName, body);
                Assert.Contains(Encoding.GetEncoding(28591).GetString(content), body);
                // The file part carries the file's own type, or none when the extension is unknown.
                if (contentType == null) Assert.DoesNotContain("Content-Type: application", body);
                else Assert.Contains("Content-Type: " + contentType, body);
                // The multipart type appears only as the request header, never inside the body.
                Assert.DoesNotContain("Content-Type: multipart", body);
            }
        }

        [Fact]
        public async Task DownloadStream_returns_the_body_bytes()
        {
            // 70000 bytes filled from a fixed seed give the same content on every run.
            var bytes = new byte[70000];
            new Random(1).NextBytes(bytes);
            _server.Respond = _ => (200, "application/octet-stream", bytes);

            using (var stream = await _client.DownloadStreamAsync("/printforms/1"))
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                Assert.Equal(bytes, copy.ToArray());
            }
        }

        [Theory]
        [InlineData(422, "get")]
        [InlineData(404, "post")]
        [InlineData(500, "download")]
        public async Task Non_success_status_throws_with_status_and_body(int status, string call)
        {
            Answer(status, "{\"error\":\"документ уже принят\"}");

            Func<Task> act = call == "get" ? () => _client.GetAsync<Doc>("/documents")
                : call == "post" ? () => _client.PostAsync<Doc, Doc>("/jobs", new Doc())
                : (Func<Task>)(() => _client.DownloadStreamAsync("/printforms/1"));

            // For a 422 on GET, 404 on POST or 500 on download, the exception must carry the
            // status, the raw body and the status number in its message.
            var ex = await Assert.ThrowsAsync<HttpServiceException>(act);
            Assert.Equal((HttpStatusCode)status, ex.StatusCode);
            Assert.Equal("{\"error\":\"документ уже принят\"}", ex.Content);
            Assert.Contains(status.ToString(), ex.Message);
        }
    }
}
