/*
 * Signs a user in against an OAuth2 identity provider in two form POSTs to the same token
 * endpoint, then looks up the user name for the token it gets back. The first POST sends only the
 * client settings and returns an execution value. The second POST sends that value with the login
 * and password. The handler's cookie container carries any cookies from the first response into
 * the second. Tokens are handed to the base class through SetTokens, and provider error codes
 * become user-facing messages through GetUserFriendlyError.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CryptoPortal.Photon
{
    /// <summary>
    /// Gets its shared HttpClient, TokenEndpoint and SetTokens from AuthorizationServiceBase, and
    /// fills in the endpoint and client credentials for this provider.
    /// </summary>
    public sealed class RooxAuthorizationService : AuthorizationServiceBase
    {
        /// <summary>
        /// Sent as grant_type on both login steps.
        /// </summary>
        private const string M2mGrantType = "urn:roox:params:oauth:grant-type:m2m";
        private const string RooxClientId = "<client-id>"; 
        private const string RooxClientSecret = "<client-secret>"; 
        private const string RooxService = "dispatcher";
        private const string TokenPath = "/sso/oauth2/access_token?realm=customer";
        private const string TokenInfoPath = "/sso/oauth2/tokeninfo";

        /// <summary>
        /// Null when the RooxIdentityProvider setting is missing; this is only checked when Login
        /// runs, not at construction.
        /// </summary>
        private readonly string _baseUrl;

        /// <summary>
        /// These overrides give the base class the same client credentials that Login puts in its
        /// form bodies.
        /// </summary>
        protected override string ClientId => RooxClientId;
        protected override string ClientSecret => RooxClientSecret;

        public RooxAuthorizationService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            // Trailing slashes are trimmed so that appending paths that start with "/" does not
            // produce "//".
            _baseUrl = ConfigurationManager.AppSettings["RooxIdentityProvider"]?.TrimEnd('/');
        }

        /// <summary>
        /// Throws AuthenticationException on any failed step; on success it returns the user name
        /// from tokeninfo, not the token.
        /// </summary>
        public override async Task<string> Login(string login, string password)
        {
            SetTokenEndpoint();

            var cookieContainer = new CookieContainer();
            // Each call gets a new client and cookie container, so one login's session cookies
            // never leak into another.
            var handler = new HttpClientHandler { CookieContainer = cookieContainer, Proxy = Global.Proxy };

            using (var loginClient = new HttpClient(handler))
            {
                loginClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var initFormContent = new Dictionary<string, string>
                {
                    ["client_id"]     = RooxClientId,
                    ["client_secret"] = RooxClientSecret,
                    ["grant_type"]    = M2mGrantType,
                    ["service"]       = RooxService,
                    ["response_type"] = "token"
                };
                var initResponse = await loginClient.PostAsync(TokenEndpoint, new FormUrlEncodedContent(initFormContent));

                // The body is parsed before the status is checked, so a 400 response can still
                // supply its error code.
                var initResult = await initResponse.Content.ReadAsAsync<RooxTokenResponse>();

                // Only 400 is handled here; other failure statuses fall through to the execution
                // check below.
                if (initResponse.StatusCode == HttpStatusCode.BadRequest)
                    throw new AuthenticationException(GetUserFriendlyError(initResult.Error));

                // The second step cannot continue the login without this value.
                if (string.IsNullOrEmpty(initResult.Execution))
                    throw new AuthenticationException("Не удалось получить execution из ответа IdP");

                // The execution value from step one ties these credentials to the flow started
                // there.
                var credentialsFormContent = new Dictionary<string, string>
                {
                    ["client_id"]     = RooxClientId,
                    ["client_secret"] = RooxClientSecret,
                    ["grant_type"]    = M2mGrantType,
                    ["_eventId"]      = "next",
                    ["username"]      = login,
                    ["password"]      = password,
                    ["execution"]     = initResult.Execution
                };

                var credentialsResponse = await loginClient.PostAsync(TokenEndpoint, new FormUrlEncodedContent(credentialsFormContent));

                var credentialsResult = await credentialsResponse.Content.ReadAsAsync<RooxTokenResponse>();

                if (credentialsResponse.StatusCode == HttpStatusCode.BadRequest)
                    throw new AuthenticationException(GetUserFriendlyError(credentialsResult.Error));

                // Form validation errors can arrive without a 400 status; only the first error's
                // message is used.
                if (credentialsResult.Form?.Errors?.Count > 0)
                    throw new AuthenticationException(GetUserFriendlyError(credentialsResult.Form.Errors[0].Message));

                if (credentialsResult.AccessToken == null)
                    throw new AuthenticationException("Не удалось получить токен доступа от IdP");

                // The expiry is absolute UTC time: an ExpiresIn of 3600 gives now plus one hour.
                SetTokens(credentialsResult.AccessToken, credentialsResult.RefreshToken, DateTimeOffset.UtcNow.AddSeconds(credentialsResult.ExpiresIn));

                return await GetUserNameFromTokenInfo(credentialsResult.AccessToken);
            }
        }

        /// <summary>
        /// Uses the base class's shared HttpClient, not the cookie-bearing login client.
        /// </summary>
        private async Task<string> GetUserNameFromTokenInfo(string accessToken)
        {
            // The access token is passed in the query string, so it relies on _baseUrl, which
            // SetTokenEndpoint already checked.
            var httpRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + $"/sso/oauth2/tokeninfo?access_token={accessToken}");
            httpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var response = await HttpClient.SendAsync(httpRequest);
            var result = await response.Content.ReadAsAsync<RooxTokenInfoResponse>();

            // A null body or an empty user name both count as failure.
            if (string.IsNullOrEmpty(result?.UserName))
                throw new AuthenticationException("Не удалось получить имя пользователя из tokeninfo");

            return result.UserName;
        }

        /// <summary>
        /// Must run before any request, because it both validates the configured URL and sets the
        /// base TokenEndpoint.
        /// </summary>
        private void SetTokenEndpoint()
        {
            if (string.IsNullOrEmpty(_baseUrl))
                throw new AuthenticationException("RooxIdentityProvider не настроен в app.config");

            TokenEndpoint = _baseUrl + TokenPath;
        }

        /// <summary>
        /// Maps provider error codes to Russian messages. A null code also reaches the default
        /// branch, since a C# switch sends a null string there.
        /// </summary>
        private static string GetUserFriendlyError(string errorCode)
        {
            switch (errorCode)
            {
                // Login failures
                case "invalid_credentials":
                    return "Неверный логин или пароль";
                case "user-not-found":
                    return "Пользователь не найден";
                case "user_blocked":
                    return "Учётная запись заблокирована. Обратитесь в поддержку";
                case "ip_blocked":
                    return "Доступ с вашего IP заблокирован. Обратитесь в поддержку";
                case "expired_password":
                    return "Срок действия пароля истёк. Смените пароль на портале и повторите вход";
                case "password_must_change":
                    return "Необходимо сменить пароль на портале перед входом";
                case "leaked_password":
                    return "Пароль скомпрометирован. Смените пароль";
                case "used_password":
                    return "Этот пароль уже использовался. Придумайте новый";
                case "password_change_blocked":
                    return "Смена пароля заблокирована. Обратитесь в поддержку";
                case "too_many_attempts":
                    return "Превышено количество попыток входа. Попробуйте позже";
                case "invalid_otp":
                    return "Неверный код подтверждения";
                case "otp_expired":
                    return "Код подтверждения истёк. Запросите новый";
                case "too_many_sms":
                    return "Превышен лимит SMS. Попробуйте позже";
                case "too_many_wrong_code":
                    return "Слишком много неверных кодов. Попробуйте позже";
                case "error_sending_otp":
                    return "Не удалось отправить код подтверждения";
                case "quota_exceeded":
                    return "Превышена квота операций. Попробуйте позже";

                // These known codes share the generic message instead of getting their own text.
                case "invalid_request":
                case "invalid_service":
                case "need_captcha":
                case "invalid_captcha":
                default:
                    return "Не удалось выполнить вход. Обратитесь в поддержку";
            }
        }
    }

    /// <summary>
    /// The "form" part of a token response; Login reads only the Message of its first error.
    /// </summary>
    public class RooxForm
    {
        [JsonProperty("errors")]
        public List<RooxFormError> Errors { get; set; }
    }

    public class RooxFormError
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Shape of the tokeninfo response; only user_name is read.
    /// </summary>
    public class RooxTokenInfoResponse
    {
        [JsonProperty("user_name")]
        public string UserName { get; set; }
    }
}
