using System.Net;
using System.Net.Http;

    namespace Cynodor.Shared.Api.Client {
    /// <summary>
    /// A non-success response: its status code and body text.
    /// </summary>
    public class HttpServiceException : HttpRequestException {
        public HttpServiceException(HttpStatusCode statusCode, string content)
            : base($"Response status code {(int)statusCode} ({statusCode}): {content}") {
            StatusCode = statusCode;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }

        public string Content { get; }
    }
}
