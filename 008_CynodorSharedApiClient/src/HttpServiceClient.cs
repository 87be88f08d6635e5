/*
 * Wraps a shared HttpClient for calls to an API rooted at the configured Url plus "/api". Each
 * public method builds an absolute URL by appending its relative url to BaseAddress, adds any
 * optional headers, sends one request and passes the response to EnsureSuccess. It then reads
 * nothing, a string, a stream, or a value deserialized through System.Net.Http.Formatting. Request
 * bodies are either JSON built by JsonMediaTypeFormatter or raw streams, sent alone or as
 * multipart form parts. The timeout from the settings is applied to the client once, in the
 * constructor.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Cynodor.Shared.Api.Client.Extensions;
using Cynodor.Shared.Api.Client.Utils;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;

    namespace Cynodor.Shared.Api.Client {
    public abstract class HttpServiceClient {
        /// <summary>
        /// Sent as the Content-Type of the JSON bodies that PostAsync, PutAsync and PatchAsync
        /// build.
        /// </summary>
        protected const string JsonMediaType = "application/json";

        /// <summary>
        /// Every method of the instance uses this client, and the constructor may change its
        /// Timeout, so an HttpClient passed to several of these clients keeps the last value set.
        /// </summary>
        protected readonly HttpClient Client;

        /// <summary>
        /// The settings Url followed by "/api". Each method appends its url argument as it is, so
        /// Url "base" and url "/orders" give "base/api/orders".
        /// </summary>
        protected readonly string BaseAddress;

        protected HttpServiceClient(HttpClient client, IOptions<ApiSettings> apiSettings) {
            Client = client;

            // A null Value stops construction here with an ArgumentException, instead of failing
            // later when options.Url is read.
            var options = apiSettings.Value 
                ?? throw new ArgumentException(nameof(apiSettings));

            BaseAddress = options.Url + "/api";

            // The value is in seconds, so 2.5 becomes 2.5 s; with no value the client keeps its
            // own timeout. HttpClient accepts a Timeout change only before it sends its first
            // request, so the client must still be unused at this point.
            if (options.Timeout.HasValue) {
                Client.Timeout = TimeSpan.FromSeconds(options.Timeout.Value);
            }
        }

        public async Task<TResult> GetAsync<TResult>(string url
            , HttpQueryParameters args = null
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // The query string is added only when args is given. For example, url "/items" gives
            // BaseAddress + "/items?" followed by args.ToQueryString().
            string httpQuery = args != null ? $"{BaseAddress}{url}?{args.ToQueryString()}" 
                : $"{BaseAddress}{url}";

            using (var request = new HttpRequestMessage(HttpMethod.Get, httpQuery)) {
                if (headers != null) request.Headers.Add(headers);

                // The default completion option waits until the whole response body is buffered
                // before returning.
                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);

                await response.EnsureSuccess();

                // A string result is the raw body text and skips ReadAsAsync. The cast goes
                // through object because the compiler cannot convert string to TResult directly.
                if (typeof(TResult) == typeof(string)) {
                    string result = await response.Content.ReadAsStringAsync();
                    return (TResult)((object)result);
                }
                
                // Other types are deserialized by the System.Net.Http.Formatting formatters, which
                // are chosen by the response Content-Type.
                return await response.Content.ReadAsAsync<TResult>(cancellationToken);
            }
        }

        public async Task<TResult> PostAsync<TContent, TResult>(string url, TContent content 
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            using (var request = new HttpRequestMessage(HttpMethod.Post, BaseAddress + url)) {

                // Each call creates its own JsonMediaTypeFormatter with default settings to
                // serialize the body.
                request.Content = new ObjectContent(typeof(TContent), content
                    , new JsonMediaTypeFormatter()
                    , JsonMediaType);

                // Serializes the body into memory before sending, so the Content-Length is known
                // and serialization errors surface before any request goes out.
                await request.Content.LoadIntoBufferAsync();

                if (headers != null) request.Headers.Add(headers);

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();

                // Same string shortcut as GetAsync; other types are deserialized below.
                if (typeof(TResult) == typeof(string)) {
                    string result = await response.Content.ReadAsStringAsync();
                    return (TResult)((object)result);
                }

                return await response.Content.ReadAsAsync<TResult>(cancellationToken);
            }            
        }

        public async Task PutAsync<TContent>(string url, TContent content
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // Only success is checked here; any response body is ignored.
            using (var request = new HttpRequestMessage(HttpMethod.Put, BaseAddress + url)) {

                request.Content = new ObjectContent(typeof(TContent), content
                    , new JsonMediaTypeFormatter()
                    , JsonMediaType);

                await request.Content.LoadIntoBufferAsync();

                if (headers != null) request.Headers.Add(headers);

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();
            }
        }

        public async Task PatchAsync<TContent>(string url, TContent content
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            var jsonFormatter = new JsonMediaTypeFormatter();

            // PATCH is built from its method name as a new HttpMethod instance.
            using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), BaseAddress + url)) {

                request.Content = new ObjectContent(typeof(TContent), content
                    , jsonFormatter
                    , JsonMediaType);

                await request.Content.LoadIntoBufferAsync();

                if (headers != null) request.Headers.Add(headers);

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();
            }
        }

        public async Task DeleteAsync(string url
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // No body is sent, only the optional headers and the target URL.
            using (var request = new HttpRequestMessage(HttpMethod.Delete, BaseAddress + url))
            {
                if (headers != null) request.Headers.Add(headers);

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();
            }
        }

        public async Task<Stream> DownloadStreamAsync(string url
            , HttpQueryHeaders headers = null
            , CancellationToken cancellationToken = default(CancellationToken)) {

            string httpQuery = $"{BaseAddress}{url}";

            using (var request = new HttpRequestMessage(HttpMethod.Get, httpQuery)) {
                if (headers != null) request.Headers.Add(headers);

                // ResponseHeadersRead returns as soon as the headers arrive, so the body stays on
                // the connection and is read through the returned stream.
                HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

                await response.EnsureSuccess();

                // The response is not disposed here. The caller owns the returned stream and
                // should dispose it to release the response.
                return await response.Content.ReadAsStreamAsync();
            }
        }

        public async Task UploadStreamAsync(string url, Stream stream
            , long contentLength
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // Disposing the StreamContent also disposes the caller's stream, so that stream cannot
            // be reused after the upload.
            using (var content = new StreamContent(stream))
            using (var request = new HttpRequestMessage(HttpMethod.Post, BaseAddress + url) {Content = content}){
                // The length is set explicitly because a StreamContent over a non-seekable stream
                // cannot compute one. It must match the number of bytes the stream yields.
                request.Content.Headers.ContentLength = contentLength;

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();
            }
        }

        public async Task<TResult> UploadStreamAsync<TResult>(string url, Stream stream, long? contentLength
            , CancellationToken cancellationToken = default(CancellationToken)) {

            using (var content = new StreamContent(stream))
            using (var request = new HttpRequestMessage(HttpMethod.Post, BaseAddress + url)) {
                request.Content = content;

                // A null contentLength leaves the header unset. The length then comes from the
                // stream when it can seek, or is left to the handler.
                request.Content.Headers.ContentLength = contentLength;

                HttpResponseMessage response = await Client.SendAsync(request, cancellationToken);
                await response.EnsureSuccess();
                // The body is read only after EnsureSuccess has accepted the response, using the
                // same string or deserialize split as GetAsync.
                if (typeof(TResult) == typeof(string)) {
                    string result = await response.Content.ReadAsStringAsync();
                    return (TResult)((object)result);
                }
                return await response.Content.ReadAsAsync<TResult>(cancellationToken);
            }
        }

        public async Task<TResult> UploadFileAsync<TResult>(string url, Stream stream, string fileName
            , long contentLength
            , int bufferSize = default(int)
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // Convenience overload that uses POST and no query parameters.
            return await UploadFileAsync<TResult>(HttpMethod.Post, url, stream, fileName, contentLength, bufferSize, cancellationToken);
        }

        public async Task<TResult> UploadFileAsync<TResult>(HttpMethod httpMethod, string url, Stream stream
            , string fileName
            , long contentLength
            , int bufferSize = default(int)
            , CancellationToken cancellationToken = default(CancellationToken)) {
            // Forwards null args, so no query string is added to the URL.
            return await UploadFileAsync<TResult>(httpMethod, url, null, stream, fileName, contentLength, bufferSize, cancellationToken);
        }

        public async Task<TResult> UploadFileAsync<TResult>(HttpMethod httpMethod, string url, HttpQueryParameters args, Stream stream
            , string fileName
            , long contentLength
            , int bufferSize = default(int)
            , CancellationToken cancellationToken = default(CancellationToken)) {

            // Disposing the multipart content disposes its parts, and the StreamContent in turn
            // disposes the caller's stream. A bufferSize of zero or less keeps the default buffer
            // size of StreamContent.
            using (var multipartFormContent = new MultipartFormDataContent()) //create stream
            using (var streamContent = bufferSize <= 0 ? new StreamContent(stream) : new StreamContent(stream, bufferSize)) { 
                //create StreamContent for the file in multipart
                string contentType;
                // When the provider finds a type for the extension of fileName, the part gets that
                // Content-Type; otherwise the part has none.
                if (new FileExtensionContentTypeProvider().TryGetContentType(fileName, out contentType))
                    streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
                streamContent.Headers.ContentLength = contentLength;
                // Adds the part under form field "file", with fileName as its file name in
                // Content-Disposition.
                multipartFormContent.Add(streamContent, "file", fileName); //same as Html name parameter

                //send the request
                string fullUrl = args != null ? $"{BaseAddress}{url}?{args.ToQueryString()}" : $"{BaseAddress}{url}";
                using (var request =
                    new HttpRequestMessage(httpMethod, fullUrl)
                    {
                        Content = multipartFormContent
                    })
                {
                    //do not buffer the content (otherwise we get an OutOfMemory exception)
                    var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

                    // The response body is parsed only after this check, either as raw text or
                    // through the formatters.
                    await response.EnsureSuccess();

                    //parse response
                    if (typeof(TResult) == typeof(string)) {
                        string result = await response.Content.ReadAsStringAsync();
                        return (TResult)((object)result);
                    }
                    return await response.Content.ReadAsAsync<TResult>(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Sends all files in one multipart request. An empty sequence still sends a form, but with
        /// no parts.
        /// </summary>
        public async Task<TResult> UploadFilesAsync<TResult>(HttpMethod httpMethod, string url, HttpQueryParameters args
            , IEnumerable<(string fileName, Stream stream, long contentLength)> files
            , int bufferSize = default(int)
            , CancellationToken cancellationToken = default(CancellationToken)) {

            using (var multipartFormContent = new MultipartFormDataContent()) //create stream
            {
                // Parts made in this loop are not disposed one by one. multipartFormContent owns
                // them and disposes each part, and with it each stream, when its using block ends.
                foreach (var file in files) {
                    string fileName = file.fileName;
                    Stream stream = file.stream;
                    long contentLength = file.contentLength;

                    var streamContent = bufferSize <= 0
                            ? new StreamContent(stream)
                            : new StreamContent(stream, bufferSize);

                    //create StreamContent for the file in multipart
                    // As for a single file, the type follows the extension; an unknown one sets none.
                    if (new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var contentType))
                        streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
                    streamContent.Headers.ContentLength = contentLength;
                    // Every part shares the field name "files", so the server receives one
                    // repeated field in the order of the sequence.
                    multipartFormContent.Add(streamContent, "files", fileName); //same as Html name parameter
                }

                //send the request
                string fullUrl = args != null ? $"{BaseAddress}{url}?{args.ToQueryString()}" : $"{BaseAddress}{url}";
                using (var request =
                    new HttpRequestMessage(httpMethod, fullUrl)
                    {
                        Content = multipartFormContent
                    }){
                    //do not buffer the content (otherwise we get an OutOfMemory exception)
                    HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

                    // The body is read only after EnsureSuccess has accepted the response.
                    await response.EnsureSuccess();

                    //parse response
                    if (typeof(TResult) == typeof(string)) {
                        string result = await response.Content.ReadAsStringAsync();
                        return (TResult)((object)result);
                    }
                    // Results other than string are deserialized through the response formatters,
                    // as in GetAsync.
                    return await response.Content.ReadAsAsync<TResult>(cancellationToken);
                }
            }
        }
    }
}
