/*
 * Lets the user pick a sort field and direction without keeping either itself: every choice goes
 * out through OnSortingChanged as a (SortBy, SortOrder) pair, and the parent is expected to pass
 * the result back in as parameters. When relevance is disabled, a Relevance value coming in is
 * replaced by Publication with the same order.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.SortByUtils;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvitor.Base.Components;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public partial class SortingSelector : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }

    [Parameter]
    public bool DisableOrder { get; init; }

    [Parameter]
    public bool DisableRelevance { get; init; }

    [Parameter]
    public EventCallback<(SortBy sortBy, SortOrder sortOrder)> OnSortingChanged { get; init; }

    [Parameter]
    public SortOrder SortOrder { get; init; }

    [Parameter]
    [EditorRequired]
    public SortBy SortBy { get; init; }

    protected override void OnParametersSet()
    {
        // This runs on every parameter set, so the replacement is raised again each time until the
        // parent stops passing Relevance; the call is not awaited.
        if (DisableRelevance && SortBy == SortBy.Relevance)
        {
            OnSortingChanged.InvokeAsync(new(SortBy.Publication, SortOrder));
        }
    }

    private IEnumerable<SortBy> GetValues()
    {
        // Only the orders the search can sort by, once each: SortBy also names aliases and orders of other lists.
        var values = Enum.GetValues<SortBy>().Distinct().Where(x => x == SortBy.Relevance || x.GetSortByString() != null);
        // The Relevance exception in the filter above is removed again here, so the list keeps
        // only fields that have a sort string.
        if (DisableRelevance)
        {
            return values.Except(new[] { SortBy.Relevance });
        }

        return values;
    }

    private async Task SelectSortOrder(SortOrder sortOrder)
    {
        await OnSortingChanged.InvokeAsync(
            new(SortBy, sortOrder)
        );
    }

    private async Task SelectSortBy(SortBy sortBy)
    {
        // Date fields always start Descending, whatever order was in use: switching from an
        // Ascending field to a date field reports Descending. Any other field keeps the current
        // order.
        await OnSortingChanged.InvokeAsync(
            new(sortBy, sortBy.SortedByDate()
                    ? SortOrder.Descending
                    : SortOrder
            )
        );
    }
}
