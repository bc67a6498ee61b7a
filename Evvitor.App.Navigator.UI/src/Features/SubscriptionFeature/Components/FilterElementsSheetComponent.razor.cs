/*
 * Renders a Blazor sheet where the user picks an element type from a dropdown, types a search
 * term, and sees up to MAX_SEARCH_SIZE matching elements from SearchApi. Choosing a type and
 * changing the text both build FilterElementSearchEventArgs from SearchText and _selectedTypeId,
 * then run OnFilterElementSearchArgsChanged. That method clears the shown results, queries the
 * search API, and applies the response only if no newer search has started meanwhile. Clicking a
 * result that is not already in CurrentFilterClauseTypes reports it through OnSelectFilterElement
 * and then asks the parent to close the sheet through OnToggle(false). The markup is built by hand
 * in BuildRenderTree and reads the shared state fields on every render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.Models;
using System.Globalization;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Fluxor;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class FilterElementsSheetComponent : ComponentBase
{
    /// <summary>
    /// Used both as the page size sent with each search and as the threshold for the "showing X of
    /// Y" notice; for example, TotalRecords 25 shows the notice with 10 and 25, while TotalRecords
    /// 10 shows none.
    /// </summary>
    private const int MAX_SEARCH_SIZE = 10;

    #region parameters

    /// <summary>
    /// Elements already in the clause being edited; results whose ContainerId matches one of these
    /// are rendered as non-clickable rows with a warning.
    /// </summary>
    [Parameter]
    public ImmutableArray<UiElement> CurrentFilterClauseTypes { get; init; } 
        = ImmutableArray<UiElement>.Empty;
        
    /// <summary>
    /// Dropdown choices, matched by Key against _selectedTypeId; the first entry is preselected in
    /// OnInitialized.
    /// </summary>
    [Parameter]
    public ImmutableArray<ConsolidatedType> FilterElementTypes { get; init; }  
        = ImmutableArray<ConsolidatedType>.Empty;

    #endregion
   
    #region cascading

    /// <summary>
    /// Both cascading ids go into every FilterElementSearchOptions, so each search is scoped to
    /// this company and tenant.
    /// </summary>
    [CascadingParameter(Name = "CompanyId")]
    public string CompanyId { get; init; }
    [CascadingParameter(Name = "TenantId")]
    public string TenantId { get; init; }
    #endregion

    #region Events and Actions

    /// <summary>
    /// Raised before the sheet asks to be hidden, so the parent receives the element first.
    /// </summary>
    [Parameter]
    public EventCallback<UiElement> OnSelectFilterElement { get; init; }

    /// <summary>
    /// Only ever invoked with false here, as the request to close the sheet.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnToggle { get; init; }
        
    #endregion
        
    #region inject properties
        
    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private INavigationService NavigationService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject]
    private IDispatcher Dispatcher { get; set; }

    #endregion
    [Inject]
    private ISearchApi SearchApi { get; init; }
        
    #region fields

    /// <summary>
    /// Starts empty; after OnInitialized it holds the first type's Key, or null when
    /// FilterElementTypes is empty. The placeholder logic treats null and empty alike.
    /// </summary>
    private string _selectedTypeId = string.Empty;
    private string SearchText { get; set; }
    /// <summary>
    /// Looked up again on each access; yields null when no type has the selected key, which makes
    /// the toggle fall back to the localized prompt.
    /// </summary>
    private string SelectedTypeName => FilterElementTypes.FirstOrDefault(et => et.Key.Equals(_selectedTypeId))?.TypeName;
    /// <summary>
    /// Replaced as a whole by each search and never edited in place; the render loop reads it
    /// directly.
    /// </summary>
    private ImmutableArray<UiElement> InternalFilterElements { get; set; } = ImmutableArray<UiElement>.Empty;

    /// <summary>
    /// Total hit count reported by the search, which can be larger than the number of rows shown.
    /// </summary>
    private long TotalRecords { get; set; } = 0;
    /// <summary>
    /// Incremented when each search starts; a response is applied only if the counter still equals
    /// the value taken at its start.
    /// </summary>
    private int _searchVersion;
    #endregion
        
    #region event handlers
    protected override void OnInitialized()
    {
        // Preselects the first type so the first search is already filtered by it and the
        // placeholder names it.
        _selectedTypeId = FilterElementTypes.FirstOrDefault()?.Key;
        base.OnInitialized();
    }
    #endregion

    #region rendering

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position so Blazor can diff renders;
    /// any added element needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-4 mb-6 divide-y divide-trueGray-200");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mb-4");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "for", "type");
        builder.AddAttribute(6, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(7, Localizer["DynamicFiltersModal_SearchPossibleType"].Value);
        builder.CloseElement();

        // HideOnClick closes the dropdown once a type is clicked, and the Content fragment builds
        // one list item per FilterElementTypes entry.
        builder.OpenComponent<Dropdown>(8);
        builder.AddComponentParameter(9, "HideOnClick", true);
        builder.AddComponentParameter(10, "Placement", TooltipPlacement.BottomStart);
        builder.AddComponentParameter(11, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(12, "button");
            toggle.AddAttribute(13, "data-id", "filterTypeDropdown");
            toggle.AddAttribute(14, "type", "button");
            toggle.AddAttribute(15, "class", "overflow-hidden pl-3 pr-10 py-2 text-left bg-white relative w-full border-2 border-trueGray-200 rounded-md shadow-sm cursor-pointer focus:outline-none focus-within:ring-1 focus-within:ring-blue-600 focus-within:border-blue-600");
            toggle.OpenElement(16, "span");
            toggle.AddAttribute(17, "class", "text-sm");
            toggle.AddContent(18, string.IsNullOrEmpty(SelectedTypeName)
                ? Localizer["DynamicFiltersModal_SelectType"].Value
                : SelectedTypeName);
            toggle.CloseElement();
            toggle.AddMarkupContent(19, "<span class=\"absolute inset-y-0 right-0 flex items-center pr-3 pointer-events-none text-trueGray-500\"><i class=\"fas fa-chevron-down\"></i></span>");
            toggle.CloseElement();
        }));
        builder.AddComponentParameter(20, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(21, "ul");
            content.AddAttribute(22, "class", "text-trueGray-800 text-sm w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain");
            foreach (var type in FilterElementTypes)
            {
                content.OpenElement(23, "li");
                content.AddAttribute(24, "data-id", type.Id);
                // Each iteration's lambda captures its own type, so every item selects the type it
                // displays.
                content.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnFilterTypeSelected(type)));
                content.AddAttribute(26, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors");
                content.OpenElement(27, "span");
                content.AddContent(28, type.TypeName);
                content.CloseElement();
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "pt-2 w-full");
        builder.OpenElement(31, "label");
        builder.AddAttribute(32, "for", "userList");
        builder.AddAttribute(33, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(34, Localizer["DynamicFiltersModal_Results"].Value);
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "relative");
        // With no type selected the generic placeholder is used; otherwise the specific text is
        // followed by a space and the type name.
        var placeholder = string.IsNullOrEmpty(_selectedTypeId)
            ? Localizer["DynamicFiltersModal_Placeholder"].Value
            : Localizer["DynamicFiltersModal_Placeholder_Specific"].Value + " " + SelectedTypeName;
        builder.OpenComponent<TextFilter>(37);
        builder.AddComponentParameter(38, "Type", TextFilterType.Modern);
        builder.AddComponentParameter(39, "Icon", "fas fa-search");
        builder.AddComponentParameter(40, "OutlineAlwaysVisible", true);
        builder.AddComponentParameter(41, "HtmlIdentifier", "userList");
        builder.AddComponentParameter(42, "Placeholder", placeholder);
        // Every text change runs ValueChanged, which starts a new search.
        builder.AddComponentParameter(43, "OnValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
        builder.CloseComponent();

        // The reference fragment draws the small search hint under the text box; the same wording
        // also appears in the tooltip.
        builder.OpenComponent<PopperTooltip>(44);
        builder.AddComponentParameter(45, "Reference", (RenderFragment)(reference =>
        {
            reference.OpenElement(46, "div");
            reference.AddAttribute(47, "class", "absolute top-full left-2.5 right-2.5 -translate-y-1/2 pointer-events-none overflow-hidden");
            reference.OpenElement(48, "p");
            reference.AddAttribute(49, "class", "truncate text-xs text-trueGray-400");
            reference.OpenElement(50, "span");
            reference.AddAttribute(51, "class", "px-0.5 bg-white");
            reference.AddContent(52, Localizer["Search"].Value);
            reference.AddContent(53, " (");
            reference.AddContent(54, Localizer["Search_WildcardReference"].Value);
            reference.AddContent(55, ")...");
            reference.CloseElement();
            reference.CloseElement();
            reference.CloseElement();
        }));
        builder.AddComponentParameter(56, "ToolTip", (RenderFragment)(toolTip =>
        {
            toolTip.AddContent(57, Localizer["Search"].Value);
            toolTip.AddContent(58, " (");
            toolTip.AddContent(59, Localizer["Search_WildcardReference"].Value);
            toolTip.AddContent(60, ")");
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Shown only when the search reported more hits than were fetched, telling the user that
        // only the first MAX_SEARCH_SIZE are listed.
        if (TotalRecords > MAX_SEARCH_SIZE)
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "mt-4");
            builder.OpenElement(63, "span");
            builder.AddAttribute(64, "class", "text-sm text-trueGray-400 font-medium mb-1");
            builder.AddContent(65, Localizer["FilterElementsSheetComponent_ShowingResults", MAX_SEARCH_SIZE, TotalRecords].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "mt-4");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "mt-1");
        foreach (var filterElement in InternalFilterElements)
        {
            // Rows are matched to the current clause by ContainerId; matching rows get no onclick,
            // so the same element cannot be chosen twice.
            var alreadyInClause = CurrentFilterClauseTypes.Any(x => x.ContainerId == filterElement.ContainerId);
            var rowClass = "group border-t border-trueGray-200 py-2.5 px-1 transition-all duration-300 cursor-pointer";
            var nameClass = "font-medium text-trueGray-600";

            if (alreadyInClause)
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "data-id", "filterElement-" + filterElement.Id);
                builder.AddAttribute(72, "class", rowClass + " group");
                builder.OpenElement(73, "p");
                builder.AddAttribute(74, "class", nameClass);
                builder.AddContent(75, filterElement.Name);
                builder.CloseElement();
                builder.OpenElement(76, "p");
                builder.AddAttribute(77, "class", "text-sm text-red-600");
                builder.AddContent(78, Localizer["DynamicFiltersModal_FilterAlreadyInFilterClause"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "data-id", "filterElement-" + filterElement.Id);
                // The click handler captures this iteration's element, reports it to the parent
                // and then closes the sheet.
                builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectFilterElement(filterElement)));
                builder.AddAttribute(82, "class", rowClass + " group hover:bg-trueGray-100");
                builder.OpenElement(83, "p");
                builder.AddAttribute(84, "class", nameClass + " group-hover:underline group-hover:text-blue-600");
                builder.AddContent(85, filterElement.Name);
                builder.CloseElement();
                builder.OpenElement(86, "p");
                builder.AddAttribute(87, "class", "text-sm text-trueGray-400 group-hover:text-trueGray-500");
                // Shows the element's location as a breadcrumb, e.g. a RootPath named A then B
                // renders "A / B"; an empty path renders nothing.
                builder.AddContent(88, filterElement.RootPath.Any()
                    ? string.Join(" / ", filterElement.RootPath.Select(x => x.Name))
                    : "");
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(89, "<div class=\"mt-6 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>");

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");
        builder.OpenElement(92, "button");
        builder.AddAttribute(93, "type", "button");
        builder.AddAttribute(94, "data-id", "buttonBack");
        // Leaves without a selection; the sheet only asks the parent to hide it.
        builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Hide()));
        builder.AddAttribute(96, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
        builder.AddContent(97, Localizer["ModalDialog_Back"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    /// <summary>
    /// Visibility belongs to the parent; the component only reports that it wants to close.
    /// </summary>
    private async Task Hide()
    {
        await OnToggle.InvokeAsync(false);
    }

    private async Task OnFilterElementSearchArgsChanged(FilterElementSearchEventArgs args)
    {
        // Old results are cleared before the await, so a stale list never stays visible while a
        // new search runs or after an invalid one. Results from an earlier request that finishes
        // late are discarded.
        var requestVersion = ++_searchVersion;
        InternalFilterElements = InternalFilterElements.Clear();
        TotalRecords = 0;
        
        // The type filter carries the selected type's TypeKey, or null when no type is selected.
        var options = new FilterElementSearchOptions(CompanyId, TenantId, CultureInfo.CurrentCulture.LCID, args.SearchTerm)
            .AppendFieldFilter("Type", new[] { args.Type?.TypeKey });
        // Set after construction, so it adds to the defaults from the constructor before the
        // validity check and the request.
        options.SearchFields = "Name";

        // A blank search term, such as one of only spaces, or a blank CustomFilter ends here
        // without a request; the list stays empty and TotalRecords stays 0.
        if (!options.IsValid())
        {
            InternalFilterElements = ImmutableArray<UiElement>.Empty;
            return;
        }

        var results = await SearchApi.GetSearchResultAsync<SearchFilterTypeResult>(options.WithSelectFrom<SearchFilterTypeResult>());
        // For example, typing "ab" starts version 1 and typing "abc" starts version 2; if version
        // 1's response arrives after that, 1 differs from 2 and it is dropped.
        if (requestVersion != _searchVersion)
        {
            return;
        }
        // Each search document becomes a UiElement whose Id and ContainerId both come from the
        // document's ContainerId. Guid.Parse throws a FormatException for a value that is not a
        // GUID. A null Content gives an empty list, and a null RootPath becomes an empty list so
        // rendering can call Any on it.
        InternalFilterElements = results.Content?.Values.Select(x => x.Document)
            .Select(x => UiElement.Empty with
            {
                ContainerId = Guid.Parse(x.ContainerId),
                Id = x.ContainerId,
                Name = x.Name,
                Type = x.Type,
                TypeName = x.TypeName,
                Area = x.AreaName,
                Facet = x.FacetName,
                RootPath = x.RootPath?.ToList() ?? new List<RootPathElement>()
            }).ToImmutableArray() ?? ImmutableArray<UiElement>.Empty;
        
        // A missing Content counts as zero hits, which also hides the "showing X of Y" notice.
        TotalRecords = results.Content?.TotalCount ?? 0;
    }

    /// <summary>
    /// Reruns the search with the text already typed; if nothing has been typed yet, SearchText is
    /// null, the options are invalid, and only the list clearing takes effect.
    /// </summary>
    private async Task OnFilterTypeSelected(ConsolidatedType type)
    {
        _selectedTypeId = type.Key;
        var args = new FilterElementSearchEventArgs
        {
            SearchTerm = SearchText,
            Type = FilterElementTypes.FirstOrDefault(x => x.Key.Equals(_selectedTypeId))
        };
        await OnFilterElementSearchArgsChanged(args);
    }

    /// <summary>
    /// The parent is notified before the close request, so it has the element by the time the sheet
    /// is hidden.
    /// </summary>
    private async Task SelectFilterElement(UiElement element)
    {
        await OnSelectFilterElement.InvokeAsync(element);
        await Hide();
    }

    /// <summary>
    /// Stores the text so that a later type change can reuse it in its search.
    /// </summary>
    private async Task ValueChanged(string text)
    {
        SearchText = text;
        var args = new FilterElementSearchEventArgs
        {
            SearchTerm = SearchText,
            Type = FilterElementTypes.FirstOrDefault(x => x.Key.Equals(_selectedTypeId))
        };
        await OnFilterElementSearchArgsChanged(args);
    }

    /// <summary>
    /// Fixes the query to the first page (Skip 0, Size MAX_SEARCH_SIZE) of current versions only,
    /// and does not search people, content or descriptions.
    /// </summary>
    private sealed record FilterElementSearchOptions : EvvitorSearchOptionsBase
    {
        public FilterElementSearchOptions(string companyId, string tenantId, int currentCulture, string searchTerm)
        {
            CompanyId = companyId;
            Tenant = tenantId;
            IsCurrentVersion = true;
            SearchOnlyForVersionableElements = false;
            Lcid = currentCulture;
            Skip = 0;
            Size = MAX_SEARCH_SIZE;
            SearchForPeoples = false;
            SearchInContent = false;
            SearchInDescriptions = false;
            SearchText = searchTerm;
        }

        /// <summary>
        /// Both the search text and the custom filter must contain a non-whitespace character
        /// before a request is sent.
        /// </summary>
        public bool IsValid() =>
            !string.IsNullOrWhiteSpace(SearchText) && !string.IsNullOrWhiteSpace(CustomFilter);
    }
}
