/*
 * Serves HTTP for tests on a loopback port picked when the server is built. It keeps the last
 * request's method, raw URL, headers and body, and answers through the replaceable Respond
 * function. The constructor starts the listener and a background loop that handles one request at
 * a time until Dispose closes the listener.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Security.Tests.Base
{
    /// <summary>
    /// HttpListener on 127.0.0.1 (free port): records the last request, answers with Respond. With anyHost it also
    /// takes requests for other hosts, as a proxy gets them.
    /// </summary>
    internal sealed class TestHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public TestHttpServer(bool anyHost = false)
        {
            // Port 0 makes the OS pick a free port. The probe is stopped so HttpListener can bind
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(anyHost ? $"http://*:{port}/" : Url + "/");
            _listener.Start();
            Task.Run(Loop);
        }

        public string Url { get; }
        public string Method { get; private set; }
        public string RawUrl { get; private set; }
        public NameValueCollection Headers { get; private set; }
        public byte[] Body { get; private set; }
        /// <summary>
        /// By default the server echoes the request body back as JSON with status 200.
        /// </summary>
        public Func<byte[], (int status, string contentType, byte[] body)> Respond { get; set; } =
            body => (200, "application/json", body);

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose has closed the listener, and that exception
                // is what ends the loop.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var request = context.Request;
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                // These properties are overwritten on every request from the loop's thread, so
                // they describe only the most recent request.
                Method = request.HttpMethod;
                RawUrl = request.RawUrl;
                Headers = request.Headers;
                Body = body.ToArray();

                var (status, contentType, answer) = Respond(Body);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                // The length is set before writing, so the reply goes out with a Content-Length
                // header rather than chunked.
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public string BodyText => Encoding.UTF8.GetString(Body);

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
