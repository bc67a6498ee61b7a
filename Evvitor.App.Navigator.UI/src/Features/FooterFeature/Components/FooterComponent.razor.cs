/*
 * Shows the current storage name from the global user info. It is null when the user info or the
 * storage is missing.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Evvitor.App.Navigator.UI.Features.FooterFeature.Components;

[Authorize]
public partial class FooterComponent
{
    private string CurrentStorageName => GlobalState.Value.UserInfo?.CurrentStorage?.Name;

    [Inject]
    private IState<Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.GlobalState> GlobalState { get; init; }
}
