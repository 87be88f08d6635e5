/*
 * Extensions for HttpClient calls: copying a header set onto request or content headers, and
 * turning a non-success response into an exception.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Cynodor.Shared.Api.Client.Utils;

    namespace Cynodor.Shared.Api.Client.Extensions {
    public static class HttpExtensions {
        public static void Add(this HttpHeaders headers, HttpQueryHeaders queryHeaders) {
            foreach (var header in queryHeaders) {
                headers.Add(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Throws HttpServiceException with the status code and the body text on a non-success status.
        /// </summary>
        public static async Task EnsureSuccess(this HttpResponseMessage response) {
            if (response.IsSuccessStatusCode) return;

            string content = response.Content != null ? await response.Content.ReadAsStringAsync() : null;
            // The body is read before the response is disposed, so the exception keeps the text,
            // but callers must not use the response after catching it.
            response.Dispose();
            throw new HttpServiceException(response.StatusCode, content);
        }
    }
}
