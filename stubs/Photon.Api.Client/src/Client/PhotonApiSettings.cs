// Stand-in for the document-exchange server's client library (Photon.Api.Client.Settings): the client settings.
using Cynodor.Shared.Api.Client;

namespace Photon.Api.Client.Settings
{
    /// <summary>Url is the server root (the clients add "/api/v2/..."), Timeout is in seconds.</summary>
    public class PhotonApiSettings : ApiSettings
    {
        /// <summary>Sent with every request in the X-Application-Version header.</summary>
        public string ApplicationVersion { get; set; }
    }
}
