/*
 * Sits in the HTTP handler chain and sets a Bearer Authorization header on each outgoing request,
 * using a token from IAuthorizationService, before passing the request on.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace CryptoPortal.Photon
{
    /// <summary>
    /// Добавляет к запросам к Фотон заголовок Authorization: Bearer с токеном пользователя.
    /// </summary>
    public sealed class AccessTokenDelegatingHandler : DelegatingHandler
    {
        private readonly IAuthorizationService _authorizationService;

        public AccessTokenDelegatingHandler(IAuthorizationService authorizationService)
        {
            _authorizationService = authorizationService ?? throw new ArgumentNullException(nameof(authorizationService));
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The token is requested on every send, so a refresh happens here when needed; if
            // GetAccessTokenAsync throws, the request is never sent. Any Authorization header
            // already set is replaced.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await _authorizationService.GetAccessTokenAsync());

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
