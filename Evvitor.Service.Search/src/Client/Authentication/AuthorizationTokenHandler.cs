/*
 * Attaches a bearer token from the injected token provider to each outgoing request, except when
 * the query string contains "access-grants", then passes the request on down the handler pipeline.
 */
namespace Evvitor.Service.Search.Client.Authentication;

public class AuthorizationTokenHandler : DelegatingHandler
{
    private readonly ITokenProvider _tokenProvider;

    public AuthorizationTokenHandler(ITokenProvider tokenProvider)
    {
        ArgumentNullException.ThrowIfNull(tokenProvider, nameof(tokenProvider));

        _tokenProvider = tokenProvider;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The token is read only inside this branch, so requests whose query mentions
        // access-grants never trigger a token lookup.
        if (!request.RequestUri.Query.Contains("access-grants"))
        {
            request.Headers.Add("Authorization", $"Bearer {_tokenProvider.Token}");
        }

        return await base.SendAsync(request, cancellationToken);
    }
}
