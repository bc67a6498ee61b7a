using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public partial class FlatFilterWithCallbackDropdown<TItem> : ComponentBase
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

    [Parameter] public IList<TItem> IncludedItems { get; set; } = new List<TItem>();

    [Parameter] public IList<TItem> Items { get; set; } = new List<TItem>();

    // Wird aufgerufen, sobald der Nutzer die Filter im Dropdown gespeichert hat.
    [Parameter] public EventCallback<HashSet<TItem>> OnFilterChanged { get; set; }

    [Parameter] public string SearchPlaceholderText { get; set; }

    /// <summary>
    /// Titel, der im Button des Filters angezeigt wird.
    /// </summary>
    [Parameter] public string Title { get; set; }

    // Dropdown-Instanz
    private Dropdown FilterDropdown { get; set; }

    // Inkludierte Items
    private List<TItem> SelectedItems { get; set; } = new();

    // Ist der Filter selektiert
    private bool FilterIsSelected => SelectedItems.Count > 0;

    // Suchbegriff für den Filter von Filterwerten; Diese Variable wird gebunden zum Suchfeld im Filter-Dropdown
    private string FilterSearchTerm { get; set; }

    /// <summary>
    /// Löscht den Filter und führt das OnFilterChanged Callback aus.
    /// </summary>
    public async Task ClearFilterAsync()
    {
        await ResetButtonClickHandlerAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Pending ticks are thrown away whenever the parent passes parameters again, so unsaved
        // choices only last until the next parameter update.
        SelectedItems = IncludedItems.ToList();
        await base.OnParametersSetAsync();
    }

    // Wird ausgeführt bei der Änderung der CheckBoxen im Filterdropdown.
    private void FilterCheckBoxChangedHandlerAsync(TItem item, bool isActive)
    {
        if (isActive)
        {
            // Ticks only change the pending list; nothing is reported until save or reset.
            SelectedItems.Add(item);
        }
        else
        {
            SelectedItems.Remove(item);
        }
    }

    // Gibt die per Suchfeld gefilterten Items nach Namen zurück.
    private IList<TItem> FilteredItems()
    {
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
    /// Included items missing from Items are still listed, so a saved filter stays visible and can
    /// be unticked. UnionBy keeps the first item per Id, taking Items over IncludedItems.
    /// </summary>
    private IEnumerable<TItem> GetItemsInternal() => Items.UnionBy(IncludedItems, x => x.Id);

    private async Task ResetButtonClickHandlerAsync()
    {
        // Set to empty rather than null; both count as no search term.
        FilterSearchTerm = string.Empty;
        SelectedItems.Clear();
        // Reset also closes the dropdown and reports the empty set straight away, with no separate
        // save.
        await SaveFilters();
    }

    // Schließt das Dropdown und übergibt die aktuell ausgewählten Filter direkt an das OnFilterChanged Callback.
    private async Task SaveFilters()
    {
        // The reference is null until the first render, so closing is skipped then while the
        // callback still fires.
        FilterDropdown?.HideDropdown();
        // The counter reads IncludedItems, not SelectedItems, so it only changes once the parent
        // passes the saved set back in.
        await OnFilterChanged.InvokeAsync(SelectedItems.ToHashSet());
    }
}
