/*
 * Effect that, whenever the current culture changes, requests the scope filters again for the user
 * and tenant held in the home page state, passing the new culture's LCID.
 */
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store;

public class HomePageEffects
{
    private readonly IState<HomePageState> _state;

    public HomePageEffects(IState<HomePageState> state)
    {
        this._state = state;
    }

    [EffectMethod]
    public Task OnSetCurrentCultureAction(SetCurrentCultureAction action, IDispatcher dispatcher)
    {
        dispatcher.Dispatch(
            new GetScopeFiltersAction(this._state.Value.CurrentUserId, this._state.Value.TenantId, action.Culture.LCID));

        return Task.CompletedTask;
    }
}
