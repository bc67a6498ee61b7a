/*
 * Renders a dropdown filter of named groups, each holding named items, with a search box, a
 * checkbox per group and a checkbox per item. Chosen items are kept in IncludedItems as models
 * holding the group name, item id and item name. Every checkbox change or reset sends a fresh copy
 * of that set through OnFilterChanged. The search term only narrows which groups and items are
 * listed and what a group checkbox adds; it never removes chosen items. Groups without a name or
 * without elements are not listed, and with none left the component renders nothing.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public class LayeredFilterDropdown<TItem> : ComponentBase where TItem : IFilterable
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public IList<AggregatedInfoBase<TItem>> Items { get; set; } = new List<AggregatedInfoBase<TItem>>();

    [Parameter]
    public string HtmlIdentifier { get; set; }

    [Parameter]
    public EventCallback<HashSet<AggregatedInfoModel>> OnFilterChanged { get; set; }

    [Parameter]
    public string SearchPlaceholderText { get; set; }

    [Parameter]
    public string Title { get; set; }

    /// <summary>
    /// Drives the active style of the toggle button. It is true as soon as one item is included,
    /// from any group.
    /// </summary>
    private bool FilterIsSelected => IncludedItems.Count > 0;

    private string FilterSearchTerm { get; set; }

    /// <summary>
    /// The working selection, changed only by the checkbox handlers and reset. Parents receive
    /// copies of it.
    /// </summary>
    private HashSet<AggregatedInfoModel> IncludedItems { get; set; } = new();

    /// <summary>
    /// Exposed so a parent holding a component reference can clear the search and selection, with
    /// the same notification as the reset button.
    /// </summary>
    public async Task ClearFilterAsync()
    {
        await ResetButtonClickHandlerAsync();
    }

    /// <summary>
    /// With a search term, this keeps only groups that have at least one matching item name,
    /// compared without regard to case. It returns new group objects holding just the matching
    /// items. For example, the term "ber" turns group Cities {Berlin, Bern, Paris} into Cities
    /// {Berlin, Bern}, and a group with no match is dropped.
    /// </summary>
    public IList<AggregatedInfoBase<TItem>> FilteredAggregates()
    {
        if (string.IsNullOrWhiteSpace(FilterSearchTerm))
        {
            return GetItemsInternal().ToList();
        }

        return GetItemsInternal()
            .Where(x => x.Elements.Any(y => y.Name.Contains(FilterSearchTerm, StringComparison.OrdinalIgnoreCase)))
            .Select(x => new AggregatedInfoBase<TItem>
            {
                Name = x.Name,
                Elements = x.Elements
                    .Where(y => y.Name.Contains(FilterSearchTerm, StringComparison.OrdinalIgnoreCase))
                    .ToList()
            })
            .ToList();
    }

    /// <summary>
    /// The aggregate passed here comes from FilteredAggregates. While a search is active, checking
    /// a group therefore adds only its visible items. Unchecking removes every included item with
    /// that group name, including items hidden by the search.
    /// </summary>
    private async Task AggregatedFilterCheckBoxChangedHandlerAsync(
        AggregatedInfoBase<TItem> aggregate,
        bool isActive
    )
    {
        if (isActive)
        {
            foreach (TItem item in aggregate.Elements)
            {
                IncludedItems.Add(new AggregatedInfoModel(aggregate.Name, item.Id, item.Name));
            }
        }
        else
        {
            IncludedItems.RemoveWhere(x => x.AggregateName.Equals(aggregate.Name));
        }

        // ToHashSet gives the receiver a new set, so later changes to IncludedItems do not reach
        // sets already sent.
        await OnFilterChanged.InvokeAsync(IncludedItems.ToHashSet());
    }

    /// <summary>
    /// Matches on both group name and item id, so the same id in two groups is tracked separately.
    /// </summary>
    private bool ContainsItem(AggregatedInfoBase<TItem> aggregate, TItem item)
    {
        return IncludedItems.Any(x => x.AggregateName.Equals(aggregate.Name) && x.ItemId.Equals(item.Id));
    }

    /// <summary>
    /// The group checkbox shows as checked when any one of its items is included, not only when all
    /// are.
    /// </summary>
    private bool ContainsItem(AggregatedInfoBase<TItem> aggregate)
    {
        return IncludedItems.Any(x => x.AggregateName.Equals(aggregate.Name));
    }

    /// <summary>
    /// Uses HtmlIdentifier, or the item type name when it is null, lowercased to build the element
    /// names and ids below.
    /// </summary>
    private string GetId()
    {
        return (HtmlIdentifier ?? typeof(TItem).Name).ToLower();
    }

    /// <summary>
    /// The running count makes ids unique even when one item id appears in several groups, for
    /// example "check-42-city-0" and "check-42-city-3".
    /// </summary>
    private string GetInputId(string itemId, int count)
    {
        return $"check-{itemId}-{GetId()}-{count}".ToLower();
    }

    /// <summary>
    /// A null Items list yields nothing. Null entries, groups with a null name and groups with no
    /// elements are skipped, both here and in everything built from this.
    /// </summary>
    private IEnumerable<AggregatedInfoBase<TItem>> GetItemsInternal()
    {
        return Items?.Where(x => x?.Name != null && x.Elements.Count > 0)
               ?? Enumerable.Empty<AggregatedInfoBase<TItem>>();
    }

    private string GetLabelId(string aggregateName)
    {
        return $"check-{aggregateName}-{GetId()}".ToLower();
    }

    /// <summary>
    /// Clears the search term as well as the selection, so the full list shows again when the
    /// dropdown is next opened. Parents receive an empty set.
    /// </summary>
    private async Task ResetButtonClickHandlerAsync()
    {
        FilterSearchTerm = null;
        IncludedItems.Clear();

        await OnFilterChanged.InvokeAsync(IncludedItems.ToHashSet());
    }

    private async Task SingleFilterCheckBoxChangedHandlerAsync(
        AggregatedInfoBase<TItem> aggregate,
        TItem item,
        bool isActive
    )
    {
        if (isActive)
        {
            IncludedItems.Add(new AggregatedInfoModel(aggregate.Name, item.Id, item.Name));
        }
        else
        {
            // Removes only the entry for this group and item id.
            IncludedItems.RemoveWhere(x => x.AggregateName.Equals(aggregate.Name) && x.ItemId.Equals(item.Id));
        }

        await OnFilterChanged.InvokeAsync(IncludedItems.ToHashSet());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing at all is rendered, not even the toggle button, when no group passes
        // GetItemsInternal.
        if (!GetItemsInternal().Any())
        {
            return;
        }

        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, "Placement", TooltipPlacement.BottomStart);
        builder.AddComponentParameter(2, "Toggle", (RenderFragment)BuildToggle);
        builder.AddComponentParameter(3, "Content", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "name", GetId() + "FilterButton");
        builder.AddAttribute(3, "class", "relative btn whitespace-nowrap w-full " + (FilterIsSelected ? "btn--white-active" : "btn--white"));
        builder.OpenElement(4, "span");
        builder.AddContent(5, Title);
        builder.CloseElement();
        builder.OpenComponent<FilterCounter>(6);
        // The counter shows the number of included items, not the number of groups.
        builder.AddComponentParameter(7, "Count", IncludedItems.Count);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "px-4 py-3 space-y-3 w-full max-w-sm");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "relative");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "text");
        builder.AddAttribute(6, "name", GetId() + "Filter");
        builder.AddAttribute(7, "placeholder", SearchPlaceholderText);
        builder.AddAttribute(8, "class", "px-4 py-2 pr-10 shadow outline-none text-sm text-trueGray-600 placeholder-trueGray-400 border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md");
        builder.AddAttribute(9, "value", BindConverter.FormatValue(FilterSearchTerm));
        // oninput updates FilterSearchTerm on each keystroke, so the listed groups change while
        // typing. SetUpdatesAttributeName tells the renderer that this event keeps "value" up to
        // date.
        builder.AddAttribute(10, "oninput", EventCallback.Factory.CreateBinder(this, value => FilterSearchTerm = value, FilterSearchTerm));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(11, "<div class=\"absolute inset-y-0 right-0 pr-2 flex items-center\"><button type=\"button\" class=\"w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-100 focus:ring-2 focus:ring-inset focus:ring-trueGray-200\"><i class=\"text-trueGray-400 fas fa-filter\"></i></button></div>");
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "max-h-80 overflow-y-auto overscroll-contain");

        // Restarts on every render, so item ids follow the current filtered order and can change
        // when the search term changes.
        var count = 0;
        foreach (var aggregate in FilteredAggregates())
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "relative px-4 py-2 rounded-md hover:bg-trueGray-100 transition-colors flex items-start");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "flex items-center h-5");
            builder.OpenElement(18, "input");
            builder.AddAttribute(19, "id", GetLabelId(aggregate.Name));
            builder.AddAttribute(20, "aria-describedby", "check-3-description");
            builder.AddAttribute(21, "type", "checkbox");
            builder.AddAttribute(22, "class", "focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded");
            // Checkbox change events carry a bool, which the cast relies on.
            builder.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                e => AggregatedFilterCheckBoxChangedHandlerAsync(aggregate, (bool)e.Value)));
            builder.AddAttribute(24, "checked", ContainsItem(aggregate));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "ml-2 text-tiny border-box w-full");
            builder.OpenElement(27, "label");
            builder.AddAttribute(28, "for", GetLabelId(aggregate.Name));
            builder.AddAttribute(29, "class", "cursor-pointer block font-medium text-trueGray-800");
            builder.AddContent(30, aggregate.Name);
            builder.CloseElement();

            foreach (var item in aggregate.Elements)
            {
                // The post-increment numbers every item across all groups in display order,
                // starting at 0.
                var inputId = GetInputId(item.Id, count++);

                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "mt-2 relative flex items-start");
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "flex items-center h-5");
                builder.OpenElement(35, "input");
                builder.AddAttribute(36, "id", inputId);
                builder.AddAttribute(37, "aria-describedby", "check-3-0-description");
                builder.AddAttribute(38, "type", "checkbox");
                builder.AddAttribute(39, "class", "focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded");
                builder.AddAttribute(40, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                    e => SingleFilterCheckBoxChangedHandlerAsync(aggregate, item, (bool)e.Value)));
                // The item checkbox state is read from IncludedItems on each render, not kept by
                // the input itself.
                builder.AddAttribute(41, "checked", ContainsItem(aggregate, item));
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "ml-2 text-sm border-box w-full");
                builder.OpenElement(44, "label");
                builder.AddAttribute(45, "for", inputId);
                builder.AddAttribute(46, "class", "cursor-pointer text-trueGray-400");
                builder.AddContent(47, item.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "flex justify-end");
        builder.OpenElement(50, "button");
        builder.AddAttribute(51, "type", "button");
        builder.AddAttribute(52, "name", "resetButton");
        builder.AddAttribute(53, "class", "btn btn--dark");
        // The reset button does the same as ClearFilterAsync.
        builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetButtonClickHandlerAsync));
        builder.AddContent(55, Localizer["Journal_Filter_Reset"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
