/*
 * Logs a user in against the Photon server with a password grant and stores the returned tokens in
 * the base class, which later refreshes them at the same endpoint. The base URL comes from the
 * PhotonApi app setting; Login reports each failure as an AuthenticationException and, on success,
 * returns the user_name field of the token response.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CryptoPortal.Photon
{
    /// <summary>
    /// Вход через сервер Фотон: password grant на {PhotonApi}/connect/token; ответ несёт альт-код пользователя (user_name).
    /// </summary>
    public sealed class PhotonAuthorizationService : AuthorizationServiceBase
    {
        private const string TokenPath = "/connect/token";

        private readonly string _baseUrl;

        protected override string ClientId => "CryptoPortal";
        protected override string ClientSecret => null;

        public PhotonAuthorizationService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            // Trailing slashes are trimmed so appending TokenPath yields a single slash: a setting
            // "base/" gives "base/connect/token".
            _baseUrl = ConfigurationManager.AppSettings["PhotonApi"]?.TrimEnd('/');
        }

        public override async Task<string> Login(string login, string password)
        {
            if (string.IsNullOrEmpty(_baseUrl))
                throw new AuthenticationException("PhotonApi не настроен в app.config");

            // Set before the request, so refreshes in the base class use this endpoint; until the
            // first Login it is unset and a refresh fails as not authorized.
            TokenEndpoint = _baseUrl + TokenPath;

            var response = await HttpClient.PostAsync(TokenEndpoint, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password",
                ["username"] = login,
                ["password"] = password,
                ["client_id"] = ClientId
            }));
            var result = JsonConvert.DeserializeObject<PhotonTokenResponse>(await response.Content.ReadAsStringAsync());

            // Checked before the status code so a rejected password gets its own message even
            // though the response is an error.
            if (result?.Error == "invalid_grant")
                throw new AuthenticationException("Неверный логин или пароль");
            if (!response.IsSuccessStatusCode || string.IsNullOrEmpty(result?.AccessToken))
                throw new AuthenticationException($"Не удалось выполнить вход ({(int)response.StatusCode} {result?.Error})");
            if (string.IsNullOrEmpty(result.UserName))
                throw new AuthenticationException("Не удалось получить имя пользователя из ответа сервера");

            SetTokens(result.AccessToken, result.RefreshToken, DateTimeOffset.UtcNow.AddSeconds(result.ExpiresIn));

            return result.UserName;
        }

        private sealed class PhotonTokenResponse : RooxTokenResponse
        {
            [JsonProperty("user_name")]
            public string UserName { get; set; }
        }
    }
}
