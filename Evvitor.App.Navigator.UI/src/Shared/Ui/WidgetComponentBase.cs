/*
 * Base for Blazor widget components whose configuration of type T comes from IWidgetService under
 * a key made of WidgetView plus the type name. On initialization it subscribes StateHasChanged to
 * that key and, on every SetCurrentStorageAction, reruns the registered callbacks. Each parameter
 * set tries to load a local-storage copy as a fallback until one is found. Dispose drops the key
 * subscriptions and all action subscriptions.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

public class WidgetComponentBase<T> : ComponentBase, IWidgetComponent, IDisposable where T : IWidgetConfiguration
{
    /// <summary>
    /// These callbacks also run on a storage switch and when the local configuration first arrives.
    /// </summary>
    private readonly List<Action> _subscribedActions = [];
    private bool _disposedValue;
    /// <summary>
    /// Stays true until a non-null local configuration loads, so a null result lets the next
    /// parameter set try again.
    /// </summary>
    private bool _setInitialLocalConfiguration = true;
    [CascadingParameter] public ApplicationContext ApplicationContext { get; init; }
    [CascadingParameter] public ModalDialog ModalDialog { get; set; }
    [Inject] private IActionSubscriber ActionSubscriber { get; init; }
    [Inject] private IState<GlobalState> GlobalState { get; init; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; init; }

    private T LocalStorageConfiguration { get; set; }
    [Parameter] public string WidgetView { get; set; }
    [Inject] private IWidgetService WidgetService { get; init; }

    internal T Configuration
    {
        get
        {
            // Blocks on the service task on every read; a null result falls back to the
            // local-storage copy.
            var result = WidgetService
                .GetWidgetConfig<T>(ApplicationContext, WidgetView, typeof(T).Name, OperationMode.Default).Result;

            return result ?? LocalStorageConfiguration;
        }
    }

    /// <summary>
    /// Reads Configuration up to twice, each time a service call; a null configuration counts as
    /// loading.
    /// </summary>
    internal virtual bool IsLoading => Configuration != null ? Configuration.Equals(default(T)) : true;

    public void Dispose()
    {
        Dispose(true);
        ActionSubscriber.UnsubscribeFromAllActions(this);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                // Uses the same key as the subscriptions made in OnInitialized and
                // SubscribeToConfigurationChange.
                WidgetService.UnsubscribeToChange(WidgetView + typeof(T).Name);
                // The local copies go too, so a local load that ends after disposal runs none of them.
                _subscribedActions.Clear();

                // Set only when disposing is true, so a call with false leaves full disposal still
                // to come.
                _disposedValue = true;
            }
        }
    }

    protected override void OnInitialized()
    {
        WidgetService.SubscribeToChange(StateHasChanged,
            WidgetView + typeof(T).Name);

        // After a storage switch, every registered callback runs and then the component rerenders.
        ActionSubscriber.SubscribeToAction<SetCurrentStorageAction>(this, _ =>
        {
            foreach (var action in _subscribedActions) action();

            StateHasChanged();
        });

        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        await SetLocalConfigurationAsync();

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Registers the callback with the service under this widget's key and also keeps it locally.
    /// </summary>
    protected void SubscribeToConfigurationChange(Action action)
    {
        WidgetService.SubscribeToChange(action,
            WidgetView + typeof(T).Name);
        _subscribedActions.Add(action);
    }

    private async Task SetLocalConfigurationAsync()
    {
        // Both the context and the view name form the lookup, so without either nothing loads yet.
        if (_setInitialLocalConfiguration && LocalStorageConfiguration == null &&
            ApplicationContext != null && !string.IsNullOrWhiteSpace(WidgetView))
        {
            LocalStorageConfiguration =
                await WidgetService.GetLocalStorageWidgetConfig<T>(ApplicationContext, WidgetView,
                    typeof(T).Name);

            if (LocalStorageConfiguration != null)
            {
                foreach (var action in _subscribedActions) action();

                _setInitialLocalConfiguration = false;
            }
        }
    }
}
