// Stand-in for the document-exchange server's client library (Photon.Api.Client.Clients.v2._0): the client factory.
using System.Net.Http;
using Cynodor.Shared.Api.Client;
using Microsoft.Extensions.Options;
using Photon.Api.Client.Interfaces.v2._0;
using Photon.Api.Client.Settings;

namespace Photon.Api.Client.Clients.v2._0
{
    public class PhotonClientV2Factory : IPhotonClientV2Factory
    {
        /// <summary>The named HttpClient the application registers with its bearer-token handler.</summary>
        public const string AccessTokenHttpClientName = "Photon.Api.AccessTokenHttpClientName";

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IOptions<PhotonApiSettings> _settings;

        public PhotonClientV2Factory(IHttpClientFactory httpClientFactory, IOptions<PhotonApiSettings> settings)
        {
            _httpClientFactory = httpClientFactory;
            _settings = settings;
        }

        public IPhotonClientV2 CreateForAccessToken()
        {
            var httpClient = _httpClientFactory.CreateClient(AccessTokenHttpClientName);
            if (!string.IsNullOrEmpty(_settings.Value.ApplicationVersion))
                httpClient.DefaultRequestHeaders.Add("X-Application-Version", _settings.Value.ApplicationVersion);
            return new PhotonClientV2(httpClient, Options.Create<ApiSettings>(_settings.Value));
        }
    }
}
