using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public partial class FlatFilterDropdown<TItem> : ComponentBase
    where TItem : IFilterable
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Wenn der übergebene String befüllt ist, wird dieser als eindeutiger Identifier
    /// für das Filter-Dropdown behandelt. Für jedes HTML Element wird dieser Identifier verwendet.
    /// ACHTUNG: Dies sollte verwendet werden, wenn mehrere Filter-Dropdowns mit dem gleichen
    /// type auf der Seite eingebunden werden. Andernfalls schlagen diese fehl.
    /// Andernfalls wird der ItemType für den Identifier verwendet.
    /// </summary>
    [Parameter] public string HtmlIdentifier { get; set; } = Guid.NewGuid().ToString();

    [Parameter] public IList<TItem> Items { get; set; } = new List<TItem>();

    [Parameter] public HashSet<TItem> InitialSelectedItems { get; init; }

    // Wird bei jeder Änderung der Filterauswahl im Dropdown aufgerufen.
    [Parameter] public EventCallback<HashSet<TItem>> OnFilterChanged { get; set; }

    [Parameter] public string SearchPlaceholderText { get; set; }

    /// <summary>
    /// Titel, der im Button des Filters angezeigt wird.
    /// </summary>
    [Parameter] public string Title { get; set; }

    // Inkludierte Items
    private IList<TItem> IncludedItems { get; set; } = new List<TItem>();

    // Ist der Filter selektiert
    private bool FilterIsSelected => IncludedItems.Count > 0;

    // Suchbegriff für den Filter von Filterwerten; Diese Variable wird gebunden zum Suchfeld im Filter-Dropdown
    private string FilterSearchTerm { get; set; }

    /// <summary>
    /// Löscht den Filter und führt das OnFilterChanged Callback aus.
    /// </summary>
    public async Task ClearFilterAsync()
    {
        // Clearing goes through the reset handler, so the search term is dropped as well and
        // OnFilterChanged fires with an empty set.
        await ResetButtonClickHandlerAsync();
    }

    protected override void OnParametersSet()
    {
        if (InitialSelectedItems is not null)
        {
            // A copy is taken, so ticking boxes never changes the caller's set. Each parameter
            // update with a non-null set replaces local ticks; a null set keeps them.
            IncludedItems = InitialSelectedItems.ToList();
        }

        base.OnParametersSet();
    }

    // Wird ausgeführt bei der Änderung der CheckBoxen im Filterdropdown.
    private async Task FilterCheckBoxChangedHandlerAsync(TItem item, bool isActive)
    {
        if (isActive)
        {
            IncludedItems.Add(item);
        }
        else
        {
            // Remove relies on the item's equality, so the ticked instance must match the one in
            // Items.
            IncludedItems.Remove(item);
        }

        // A fresh HashSet goes out on every tick, so the receiver can keep it without seeing later
        // changes.
        await OnFilterChanged.InvokeAsync(IncludedItems.ToHashSet());
    }

    // Gibt die per Suchfeld gefilterten Items nach Namen zurück.
    private IList<TItem> FilteredItems()
    {
        // An empty or whitespace-only term shows all items; matching ignores case and the list is
        // always sorted by Name.
        if (!string.IsNullOrWhiteSpace(FilterSearchTerm))
        {
            return GetItemsInternal()
                .Where(x => x.Name.Contains(FilterSearchTerm, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.Name)
                .ToList();
        }

        return GetItemsInternal()
            .OrderBy(x => x.Name)
            .ToList();
    }

    // Gibt die ID zurück auf die man sich beziehen kann.
    private string GetId() => (HtmlIdentifier ?? typeof(TItem).Name).ToLower();

    /// <summary>
    /// Items without an Id are never listed, and when none remain the markup renders no dropdown at
    /// all.
    /// </summary>
    private IEnumerable<TItem> GetItemsInternal() => Items.Where(x => x.Id is not null);

    private async Task ResetButtonClickHandlerAsync()
    {
        FilterSearchTerm = null;
        IncludedItems.Clear();
        // Reports an empty set, so the caller sees the filter as removed.
        await OnFilterChanged.InvokeAsync(IncludedItems.ToHashSet());
    }
}
