/*
 * Holds the current access token, refresh token and expiry for a derived login service and hands
 * out a valid access token on demand. A derived Login stores tokens via SetTokens and sets
 * TokenEndpoint; GetAccessTokenAsync returns the stored token while it is valid and otherwise
 * refreshes it with a refresh_token grant. _tokensLock keeps the three values consistent, and
 * _refreshLock lets only one refresh run at a time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace CryptoPortal.Photon
{
    /// <summary>
    /// Хранит токены (потокобезопасно) и обновляет истёкший токен доступа через TokenEndpoint.
    /// Свой HttpClient без AccessTokenDelegatingHandler, иначе обращения к IdP шли бы через него же.
    /// </summary>
    public abstract class AuthorizationServiceBase : IAuthorizationService
    {
        /// <summary>
        /// A token counts as expired 30 seconds early: one expiring at 12:00:00 is refreshed from
        /// 11:59:30 on.
        /// </summary>
        private static readonly TimeSpan ExpirationMargin = TimeSpan.FromSeconds(30);

        private readonly object _tokensLock = new object();
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);
        private string _accessToken;
        private string _refreshToken;
        private DateTimeOffset _expiresAt;

        protected AuthorizationServiceBase(IHttpClientFactory httpClientFactory)
        {
            HttpClient = (httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory))).CreateClient();
        }

        protected abstract string ClientId { get; }
        protected abstract string ClientSecret { get; }
        protected string TokenEndpoint { get; set; }
        protected HttpClient HttpClient { get; }

        public abstract Task<string> Login(string login, string password);

        public async Task<string> GetAccessTokenAsync()
        {
            if (TryGetValidAccessToken(out var accessToken))
                return accessToken;

            // SemaphoreSlim rather than lock because the refresh awaits network calls inside the
            // critical section.
            await _refreshLock.WaitAsync();
            try
            {
                string refreshToken;
                lock (_tokensLock)
                {
                    // Checked again after waiting: a caller that queued behind another refresh
                    // gets the token that refresh stored instead of refreshing a second time.
                    if (TryGetValidAccessToken(out accessToken))
                        return accessToken;
                    refreshToken = _refreshToken;
                }

                if (string.IsNullOrEmpty(refreshToken) || string.IsNullOrEmpty(TokenEndpoint))
                    throw new AuthenticationException("Пользователь не авторизован: выполните вход в окне \"Параметры\"");

                var response = await HttpClient.PostAsync(TokenEndpoint, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "refresh_token",
                    ["refresh_token"] = refreshToken,
                    ["client_id"] = ClientId,
                    ["client_secret"] = ClientSecret
                }));
                var result = response.IsSuccessStatusCode ? await response.Content.ReadAsAsync<RooxTokenResponse>() : null;
                if (string.IsNullOrEmpty(result?.AccessToken))
                {
                    // Tokens are cleared on failure, so later calls fail at the not-authorized
                    // check without contacting the server until a new Login.
                    SetTokens(null, null, DateTimeOffset.MinValue);
                    throw new AuthenticationException($"Не удалось обновить токен доступа ({(int)response.StatusCode}): выполните вход в окне \"Параметры\"");
                }

                // A response without a refresh token keeps the old one. With expires_in 300 the
                // token is handed out for 270 seconds; with 0 it is already stale and the next
                // call refreshes again.
                SetTokens(result.AccessToken, result.RefreshToken ?? refreshToken, DateTimeOffset.UtcNow.AddSeconds(result.ExpiresIn));
                return result.AccessToken;
            }
            finally
            {
                _refreshLock.Release();
            }
        }

        protected void SetTokens(string accessToken, string refreshToken, DateTimeOffset expiresAt)
        {
            lock (_tokensLock)
            {
                _accessToken = accessToken;
                _refreshToken = refreshToken;
                _expiresAt = expiresAt;
            }
        }

        private bool TryGetValidAccessToken(out string accessToken)
        {
            lock (_tokensLock)
            {
                accessToken = _accessToken;
                return !string.IsNullOrEmpty(accessToken) && _expiresAt - ExpirationMargin > DateTimeOffset.UtcNow;
            }
        }
    }
}
