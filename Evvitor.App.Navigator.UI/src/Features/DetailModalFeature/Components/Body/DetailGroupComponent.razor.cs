/*
 * Renders one named group of detail properties: a header with the group's display name and, when
 * filters are active, a filtered-versus-total count, then one DataProviderAwareComponent for each
 * property that still has items under the selected filters. While collapsed, the list is capped at
 * five items in total across properties. The last shown property's provider is trimmed to the
 * remainder and the loop stops there. A show-more button appears when the filtered total exceeds
 * five. The expanded flag is the only state kept between renders, and toggling it re-renders the
 * component with either the capped or the full list.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;

/// <summary>
/// Group of common properties (same group name)
/// </summary>
[Authorize]
public class DetailGroupComponent : ComponentBase
{
    [Parameter, EditorRequired]
    public IGroup Group { get; init; }

    [Parameter, EditorRequired]
    public ImmutableList<DetailUiDisplay> Properties { get; init; } = ImmutableList<DetailUiDisplay>.Empty;

    [Parameter, EditorRequired]
    public DetailModalFilterArgs SelectedFilters { get; init; } = new();
    
    [Inject]
    private IDateService DateService { get; set; }
    
    [Inject]
    private INavigationService NavigationService { get; set; }
    
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Cap on items shown while collapsed, counted across all properties together rather than per
    /// property.
    /// </summary>
    private const int MAX_GROUPDATA_TO_DISPLAY = 5;
    
    
    /// <summary>
    /// Passes null instead of SelectedFilters; the header shows this sum as the second format
    /// argument beside FilterCount.
    /// </summary>
    private int DataCount => Properties.Sum(x => x.DataProvider.GetCount(null)); 
    /// <summary>
    /// Starts false, so the first render is collapsed; nothing shown resets it when parameters
    /// change.
    /// </summary>
    private bool ElementsExpanded
    {
        get;
        set;
    }

    /// <summary>
    /// Number of hidden items quoted on the button, e.g. a filtered total of 8 gives +3; it is only
    /// read when ShowExpandButton holds, so it is positive there.
    /// </summary>
    private int ElementsToLoad => FilterCount - MAX_GROUPDATA_TO_DISPLAY;
    /// <summary>
    /// Recomputed on each access, calling GetCount on every property, and it is read several times
    /// per render.
    /// </summary>
    private int FilterCount => Properties.Sum(x => x.DataProvider.GetCount(SelectedFilters));
    private bool ShowExpandButton => FilterCount > MAX_GROUPDATA_TO_DISPLAY;
    
    private IEnumerable<DetailUiDisplay> GetAllowedProperties()
    {
        int currentCount = 0;
        foreach (var element in Properties)
        {
            var filterCount = element.DataProvider.GetCount(SelectedFilters);
            // Avoid rendering when the element does not have value after applying the filters 
            if (filterCount == 0)
                continue;
            
            if (ElementsExpanded)
                yield return element;
            else
            {
                // Reaching the cap exactly also takes this branch. For counts 2 then 3, 2+3=5, so
                // the second is configured with 5-2=3 and the loop stops. For counts 2, 0, 4, the
                // zero is skipped, then 2+4=6 configures the third with 3, showing five items.
                if (currentCount + filterCount >= MAX_GROUPDATA_TO_DISPLAY)
                {
                    var config = new DataProviderConfiguration(MAX_GROUPDATA_TO_DISPLAY - currentCount);
                    // The with-expression yields a copy of the record carrying whatever Configure
                    // returns, so Properties keeps the original element for the expanded view.
                    yield return element with { DataProvider = element.DataProvider.Configure(config) };
                    // Later properties are not shown while collapsed, even if they have items;
                    // ElementsToLoad still counts them for the button.
                    break;
                }

                currentCount = currentCount + filterCount;
                yield return element;
            }
        }
    }

    private void ToggleExpandElements()
    {
        ElementsExpanded = !ElementsExpanded;
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // A null group produces just "group-", since string concatenation treats null as empty.
        __builder.AddAttribute(1, "data-id", "group-" + Group?.Name);
        __builder.AddAttribute(2, "class", "pt-6 first:pt-0");

        __builder.OpenElement(3, "label");
        __builder.AddAttribute(4, "class", "text-trueGray-800 font-semibold");
        __builder.OpenElement(5, "span");
        __builder.AddContent(6, Group?.DisplayName);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\r\n        ");
        __builder.OpenElement(8, "span");
        __builder.AddAttribute(9, "data-id", "filter-count");
        __builder.AddAttribute(10, "class", "text-xs text-trueGray-400 font-normal");
        // Empty when SelectedFilters reports IsDefault; otherwise the localized text receives the
        // filtered total, then the null-filter total.
        __builder.AddContent(11, SelectedFilters.IsDefault
            ? ""
            : Localizer["DetailModalComponent_Filter_Of", FilterCount, DataCount].Value);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(12, "\r\n    ");
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "mt-1");
        __builder.OpenElement(15, "div");
        // No key is set, so children are matched by position between renders; expanding or
        // collapsing changes which element each position holds.
        foreach (var element in GetAllowedProperties())
        {
            __builder.OpenComponent<DataProviderAwareComponent>(16);
            __builder.AddComponentParameter(17, "UiDisplayElement", element);
            __builder.AddComponentParameter(18, "SelectedFilters", SelectedFilters);
            __builder.CloseComponent();
        }
        __builder.CloseElement();

        if (ShowExpandButton)
        {
            __builder.OpenElement(19, "button");
            __builder.AddAttribute(20, "data-id", "show-more");
            __builder.AddAttribute(21, "type", "button");
            // Creating the callback with this as the receiver makes Blazor re-render this
            // component after the toggle runs.
            __builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpandElements));
            __builder.AddAttribute(23, "class", "mt-1 cursor-pointer font-medium underline text-blue-600 inline-block hover:no-underline text-xs");
            // Expanded shows the collapse label; collapsed appends the hidden-item count from
            // ElementsToLoad.
            __builder.AddContent(24, ElementsExpanded
                ? Localizer["DetailModal_ShowLess"].Value
                : $"{Localizer["DetailModal_ShowMore"]} (+{ElementsToLoad})");
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
