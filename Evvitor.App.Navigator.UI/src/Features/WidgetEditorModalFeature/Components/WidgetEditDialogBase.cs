/*
 * Generic base for widget edit dialogs working on one configuration type. Setting Configuration
 * stores the same value as both the original and EditedConfiguration, so until a subclass assigns
 * EditedConfiguration, Save returns the value that was passed in. Cancel and Save are overridable
 * defaults that complete at once, and UpdateLcid sets LCID and re-renders.
 */
using System.Linq;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Evvitor.Service.Search.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;

namespace Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;

public class WidgetEditDialogBase<T>
    : ComponentBase where T : IWidgetConfiguration
{
    private T _initialConfiguration;

    [Parameter]
    public ApplicationContext ApplicationContext { get; init; }

    [Parameter]
    public T Configuration
    {
        get => _initialConfiguration;
        init
        {
            // When T is a reference type, both properties point to one object, so member edits
            // made through EditedConfiguration also show through Configuration.
            _initialConfiguration = value;
            EditedConfiguration = value;
        }
    }

    /// <summary>
    /// LCID of the first culture flagged as default, or 0 when none is flagged.
    /// </summary>
    public int DefaultLCID => GlobalState.Value.AvailableCultures.Where(x => x.IsDefaultCulture).Select(x => x.Lcid).FirstOrDefault();

    public T EditedConfiguration { get; internal set; }

    [Parameter]
    public int LCID { get; set; }

    [Inject]
    private IState<GlobalState> GlobalState { get; init; }

    [Parameter]
    public string ViewId { get; init; }

    public virtual Task Cancel()
    {
        return Task.CompletedTask;
    }

    public virtual Task<T> Save(OperationMode mode)
    {
        return Task.FromResult(this.EditedConfiguration);
    }

    public virtual void UpdateLcid(int newLcid)
    {
        LCID = newLcid;
        StateHasChanged();
    }
}
