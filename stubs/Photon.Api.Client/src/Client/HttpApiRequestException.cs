// Stand-in for the document-exchange server's client library (Photon.Api.Client.Exceptions): a non-success answer.
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Photon.Api.Client.Exceptions
{
    /// <summary>
    /// Thrown by every client call on a non-success answer. Message is the "message" field of a JSON
    /// error body, else the body text, else the status.
    /// </summary>
    public class HttpApiRequestException : Exception
    {
        public HttpApiRequestException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }

        internal static HttpApiRequestException From(HttpStatusCode statusCode, string content)
        {
            string message = null;
            try
            {
                message = (string)JObject.Parse(content)["message"];
            }
            catch (Exception)
            {
                // not a JSON object: the body text is the message
            }

            if (string.IsNullOrWhiteSpace(message))
                message = string.IsNullOrWhiteSpace(content) ? $"{(int)statusCode} {statusCode}" : content;
            return new HttpApiRequestException(statusCode, message);
        }
    }
}
