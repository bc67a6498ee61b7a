/*
 * Renders nothing. On initialization it calls SignIn on the backend authentication state provider;
 * the layouts render it for unauthenticated users.
 */
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Authentication;

namespace Evvitor.App.Navigator.UI.Shared;

public class RedirectToLogin : ComponentBase
{
    [Inject]
    private BackendAuthenticationStateProvider AuthenticationStateProvider { get; init; }

    protected override void OnInitialized()
    {
        this.AuthenticationStateProvider.SignIn();
    }
}
