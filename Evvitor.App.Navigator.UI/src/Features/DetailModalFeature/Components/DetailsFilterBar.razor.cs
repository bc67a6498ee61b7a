/*
 * Renders a search text box and a type dropdown for the detail modal, and reports each change as a
 * new DetailModalFilterArgs through OnFilterChanged. Each handler copies CurrentFilters with one
 * field replaced, so the other filter keeps its value. The component holds no filter state of its
 * own; updated values show only when the parent passes the new record back as CurrentFilters.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Models;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;


namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;

[Authorize]
public class DetailsFilterBar : ComponentBase {
    [Parameter] public DetailModalFilterArgs CurrentFilters { get; init; } = new();

    [Parameter] public List<MultiselectItem> Types { get; init; } = new();

    [Parameter] public EventCallback<DetailModalFilterArgs> OnFilterChanged { get; init; }

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// With SearchText "a" and SelectedTypes {X}, typing "ab" emits a record holding "ab" and {X}.
    /// </summary>
    private void OnFilterTextChanged(string resourceFilterText) {
        var newModel = CurrentFilters with {
            SearchText = resourceFilterText
        };

        // The returned task is not awaited, so this handler returns before the parent has finished
        // handling the change.
        OnFilterChanged.InvokeAsync(newModel);
    }

    /// <summary>
    /// ToImmutableHashSet builds a new set, so later changes to the dropdown's HashSet do not alter
    /// the emitted record.
    /// </summary>
    private void OnTypeFilterChanged(HashSet<MultiselectItem> typeList) {
        var newModel = CurrentFilters with {
            SelectedTypes = typeList.ToImmutableHashSet()
        };

        OnFilterChanged.InvokeAsync(newModel);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-id", "ResourceFilterContainer");
        builder.AddAttribute(2, "class", "flex flex-col md:flex-row md:items-center gap-1 mb-2 md:gap-2 pt-1");

        builder.OpenComponent<TextFilter>(3);
        builder.AddComponentParameter(4, "Type", TextFilterType.FullWidth);
        builder.AddComponentParameter(5, "HtmlIdentifier", "DetailsResourceTextFilter");
        builder.AddComponentParameter(6, "Value", CurrentFilters.SearchText);
        builder.AddComponentParameter(7, "OnValueChanged", EventCallback.Factory.Create<string>(this, OnFilterTextChanged));
        builder.AddComponentParameter(8, "Placeholder", Localizer["Journal_RelatedObjects_TextFilter_Placeholder"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FlatFilterDropdown<MultiselectItem>>(9);
        builder.AddComponentParameter(10, "HtmlIdentifier", "DetailsResourcesTypeDropdown");
        builder.AddComponentParameter(11, "Items", (IList<MultiselectItem>)Types);
        // The immutable selection is copied into a new HashSet, which the dropdown receives as its
        // initial selection.
        builder.AddComponentParameter(12, "InitialSelectedItems", CurrentFilters.SelectedTypes.ToHashSet());
        // The dropdown reports its whole current selection, which replaces SelectedTypes rather
        // than being merged with it.
        builder.AddComponentParameter(13, "OnFilterChanged", EventCallback.Factory.Create<HashSet<MultiselectItem>>(this, OnTypeFilterChanged));
        builder.AddComponentParameter(14, "Title", Localizer["Journal_RelatedObjects_FlatFilterTitle"].Value);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
