/*
 * Variant of AuthorizedHandler that installs its own HttpClientHandler at construction, so the
 * base lazy assignment in SendAsync never fires while the same 401 cleanup and redirect apply.
 */
using System.Net.Http;
using Blazored.LocalStorage;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Authentication;

public class AuthorizedSearchClientHandler : AuthorizedHandler
{
    public AuthorizedSearchClientHandler(BackendAuthenticationStateProvider authenticationStateProvider, ILocalStorageService localStorageService, ILogger<AuthorizedHandler> logger, INavigationService navigationService) : base(authenticationStateProvider, localStorageService, logger, navigationService)
    {
        InnerHandler = new HttpClientHandler();
    }
}
