/*
 * Forwards HTTP requests only while the backend authentication state reports a signed-in user;
 * otherwise it builds a 401 response locally without touching the network. Any 401, whether built
 * locally or returned by the server, clears the user's local-storage data and starts a full-page
 * login redirect. The storage entry is found by the company short name and the "sub" claim.
 * Exceptions are logged and rethrown, so callers still see them.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Authentication;

public class AuthorizedHandler : DelegatingHandler
{
    protected readonly BackendAuthenticationStateProvider _authenticationStateProvider; // handles the Auth
    protected readonly INavigationService _navigationService; // deliver navigation relevant shortcuts 
    protected readonly ILogger<AuthorizedHandler> _logger;
    private readonly ILocalStorageService _localStorageService;

    public AuthorizedHandler(BackendAuthenticationStateProvider authenticationStateProvider,
        ILocalStorageService localStorageService, ILogger<AuthorizedHandler> logger,
        INavigationService navigationService)
    {
        _authenticationStateProvider = authenticationStateProvider;
        _localStorageService = localStorageService;
        _logger = logger;
        _navigationService = navigationService;
    }


    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        try
        {
            // DelegatingHandler needs an inner handler before base.SendAsync can forward, so one
            // is created here if the pipeline did not supply one.
            InnerHandler ??= new HttpClientHandler();

            var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            // When the user is anonymous, no request is sent and the 401 below triggers the
            // cleanup path.
            var response = !authState.User.Identity!.IsAuthenticated
                ? new HttpResponseMessage(HttpStatusCode.Unauthorized) {RequestMessage = request}
                : await base.SendAsync(request, cancellationToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // try to delete the user data from the local storage to prevent permanent invalid redirects
                await LocalStorageUtils.RemoveUserDataAsync(_localStorageService,
                    _navigationService.GetCompanyShortName(), authState.User?.FindFirst("sub")?.Value);

                // SignIn forces a page load, so the response returned below is typically the last
                // thing the caller sees before navigation.
                _authenticationStateProvider.SignIn();
            }

            return response;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error sending authorized request");
            throw;
        }
    }
}
