/*
 * Copies the Authorization header of the current ASP.NET Core request onto outgoing HTTP requests,
 * so downstream calls carry the caller's credentials. Requests made while the incoming request has
 * no such header are sent unchanged.
 */
using Microsoft.AspNetCore.Http;

namespace Evvitor.Service.Search.Client.Security
{
    internal class JwtHandler : DelegatingHandler
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public JwtHandler(IHttpContextAccessor httpContextAccessor)
        {
            ArgumentNullException.ThrowIfNull(httpContextAccessor, nameof(httpContextAccessor));

            // Sets its own HttpClientHandler as the next stage, so base.SendAsync has a handler to
            // pass requests to.
            InnerHandler = new HttpClientHandler();
            _httpContextAccessor = httpContextAccessor;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (_httpContextAccessor.HttpContext.Request.Headers.TryGetValue("Authorization", out var authorizationHeader))
            {
                // The header is added as one string, so multiple incoming values arrive
                // comma-joined, as StringValues.ToString produces.
                request.Headers.Add("Authorization", authorizationHeader.ToString());
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
