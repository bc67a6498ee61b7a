/*
 * Renders a type-of-information filter: a searchable list of facets, each with a checkbox and
 * nested checkboxes for its consolidated types. The list appears either inline or inside a
 * Dropdown with Delete and Save buttons. The parent supplies Facets and the committed selection
 * through TypesOfInformationFilter. Checkbox handlers edit a separate working set,
 * TypesOfInformationFilterIntern, which is reported through OnTypesOfInformationFilterChanged:
 * inline mode reports after every change, while dropdown mode reports only on Save or Delete. Each
 * dropdown toggle clears the search and resets the working set from the committed one.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

/// <summary>
/// Holds two selections: the committed set from the parent and a working copy that the handlers
/// change. Checkbox state is drawn from the working copy, while the toggle button and its counter
/// read the committed set.
/// </summary>
[Authorize]
public class TypeFilter : ComponentBase
{
    #region Private properties

    /// <summary>
    /// Backing store for the committed selection last received from the parent; the setter compares
    /// each incoming value against it.
    /// </summary>
    private HashSet<TypeOfInformationFilterModel> _initialTypesOfInformationFilter = new();

    [Parameter]
    public IEnumerable<EvvitorSearchFacetValue<AggregatedFacetInfo>> Facets { get; set; } = Array.Empty<EvvitorSearchFacetValue<AggregatedFacetInfo>>();

    /// <summary>
    /// Facets shown in the list. A blank search shows all of them; otherwise a facet is kept if its
    /// name, or any of its consolidated type names, contains the search text ignoring case. For
    /// example, 'inv' keeps a facet named 'Invoices' and also one whose types include 'Invoice
    /// draft'.
    /// </summary>
    private IEnumerable<EvvitorSearchFacetValue<AggregatedFacetInfo>> FacetsInternal =>
        string.IsNullOrWhiteSpace(SearchText) 
            ? this.Facets 
            : this.Facets.Where(val => val.Value.Name?.Contains(SearchText, StringComparison.OrdinalIgnoreCase) == true 
                                       || val.Value.ConsolidatedTypes?.Any(x => x.Name?.Contains(SearchText, StringComparison.OrdinalIgnoreCase) == true) == true);

    [Parameter]
    public EventCallback<HashSet<TypeOfInformationFilterModel>> OnTypesOfInformationFilterChanged { get; set; }

    [Parameter]
    public bool ShowAsInline { get; set; }

    [Parameter]
    public HashSet<TypeOfInformationFilterModel> TypesOfInformationFilter
    {
        get => _initialTypesOfInformationFilter;
        set
        {
            // A null parameter is treated as an empty set for both the comparison and the copy.
            var safeValue = value ?? new HashSet<TypeOfInformationFilterModel>();

            // The working copy is replaced only by a set that differs from the held one element by
            // element, in enumeration order. A parent re-render that passes the same set therefore
            // leaves unsaved checkbox changes in place.
            if (!_initialTypesOfInformationFilter.SequenceEqual(safeValue))
            {
                // The working copy is a new set, so edits to it never touch the parent's instance.
                TypesOfInformationFilterIntern = new HashSet<TypeOfInformationFilterModel>(safeValue);
            }

            _initialTypesOfInformationFilter = value;
        }
    }

    /// <summary>
    /// Based on the committed set, so the toggle button turns active only once a selection has been
    /// reported and passed back.
    /// </summary>
    private bool FilterIsSelected => this.TypesOfInformationFilter.Count > 0;

    /// <summary>
    /// Written on each keystroke in the search input; a blank value means no narrowing.
    /// </summary>
    private string? SearchText { get; set; }

    /// <summary>
    /// Working selection that every checkbox handler edits and that is sent to the parent.
    /// </summary>
    private HashSet<TypeOfInformationFilterModel> TypesOfInformationFilterIntern { get; set; } = new();

    /// <summary>
    /// Captured from the Dropdown in dropdown mode so SaveFilters can close it; it stays null when
    /// rendered inline.
    /// </summary>
    private Dropdown? TypeOfInformationDropdown { get; set; }

    #endregion

    #region Injections

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    #endregion

    #region Public methods

    /// <summary>
    /// Lets a parent wipe the search and the working selection without getting a callback, then
    /// closes the dropdown if one was captured.
    /// </summary>
    public void ClearFiltersWithoutInvoke()
    {
        this.SearchText = string.Empty;
        this.TypesOfInformationFilterIntern.Clear();
        SaveFilters(false);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Chooses the consolidated types listed under a facet. Null gives an empty list, a blank
    /// search gives all types, and otherwise only types whose name contains the search ignoring
    /// case. When none match, all are returned, because the facet then survived the search by its
    /// own name. For example, 'inv' on facet 'Invoices' with types 'Draft' and 'Final' shows both
    /// types.
    /// </summary>
    private IEnumerable<ConsolidatedType> FilterConsolidatedTypes(IEnumerable<ConsolidatedType>? input)
    {
        if (input is null) return new List<ConsolidatedType>();

        if (string.IsNullOrWhiteSpace(SearchText))
        {
            return input;
        }

        var filteredItems = input.Where(x => x.Name?.Contains(SearchText, StringComparison.OrdinalIgnoreCase) == true);

        return filteredItems.Any() ? filteredItems : input;
    }

    /// <summary>
    /// Handles one type checkbox. It builds the (facet, type) entry and adds it to or removes it
    /// from the working set, and the model's equality decides which entry is removed. The set is
    /// reported at once only when immediateCallback is true, which is inline mode.
    /// </summary>
    private async Task OnSingleTypesOfInformationFilterChanged(string facetName, string typeId, bool isActivated, bool immediateCallback)
    {
        var filter = new TypeOfInformationFilterModel(facetName, typeId);

        if (isActivated)
        {
            this.TypesOfInformationFilterIntern.Add(filter);
        }
        else
        {
            this.TypesOfInformationFilterIntern.Remove(filter);
        }

        if (immediateCallback)
        {
            await this.OnTypesOfInformationFilterChanged.InvokeAsync(TypesOfInformationFilterIntern);
        }
    }

    /// <summary>
    /// Runs whenever the dropdown toggles. It clears the search and rebuilds the working set from
    /// the committed one, discarding choices that were never saved, then re-renders.
    /// </summary>
    private async Task OnToggle()
    {
        this.SearchText = string.Empty;
        this.TypesOfInformationFilterIntern = new HashSet<TypeOfInformationFilterModel>(TypesOfInformationFilter);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Handles a facet checkbox. Checking adds an entry for every consolidated type of the first
    /// facet with that name, taken from Facets rather than the searched list, so types hidden by
    /// the search are selected too. A facet without types adds nothing, and an unknown name returns
    /// without a callback. Unchecking removes every entry with that facet name.
    /// </summary>
    private async Task OnTypesOfInformationFacetChanged(string facetName, bool isActivated, bool immediateCallback)
    {
        if (isActivated)
        {
            var facet = this.Facets.FirstOrDefault(f => f.Value.Name == facetName);

            if (facet is null)
            {
                return;
            }

            if (facet.Value.ConsolidatedTypes is not null)
            {
                foreach (var consolidatedType in facet.Value.ConsolidatedTypes)
                {
                    var filter = new TypeOfInformationFilterModel(facetName, consolidatedType.Id);
                    this.TypesOfInformationFilterIntern.Add(filter);
                }
            }

        }
        else
        {
            this.TypesOfInformationFilterIntern.RemoveWhere(f => f.FacetName == facetName);
        }

        if (immediateCallback)
        {
            await this.OnTypesOfInformationFilterChanged.InvokeAsync(TypesOfInformationFilterIntern);
        }
    }

    /// <summary>
    /// Delete button: empties the search and the working set, reports the empty set and closes the
    /// dropdown.
    /// </summary>
    private void ResetFilters()
    {
        this.SearchText = string.Empty;
        this.TypesOfInformationFilterIntern.Clear();
        SaveFilters();
    }

    /// <summary>
    /// Optionally reports the working set, then closes the dropdown; with invokeCallback false it
    /// only closes it.
    /// </summary>
    private void SaveFilters(bool invokeCallback = true)
    {
        if (invokeCallback)
        {
            // The callback's task is not awaited, so the dropdown closes without waiting for the
            // parent's handler to finish.
            _ = this.OnTypesOfInformationFilterChanged.InvokeAsync(this.TypesOfInformationFilterIntern);
        }

        this.TypeOfInformationDropdown?.HideDropdown();
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Everything sits in one outer div. Inline mode renders the label, search box and facets
    /// directly, with immediate callbacks. Otherwise a Dropdown receives the toggle and content
    /// fragments, and changes wait for Save.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        if (this.ShowAsInline)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "bg-trueGray-100 px-4 py-2 space-y-2");

            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "font-bold text-trueGray-800");
            builder.AddContent(5, Localizer["FilterBar_TypeOfInformation"].Value);
            builder.CloseElement();

            // Regions give each helper its own sequence-number space, so the helpers can start at
            // 0 without clashing with the numbers used here.
            builder.OpenRegion(6);
            RenderSearchBox(builder);
            builder.CloseRegion();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "max-h-32 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
            builder.OpenRegion(9);
            RenderFacets(builder, true);
            builder.CloseRegion();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<Dropdown>(10);
            // Resyncs the working set from the committed one each time the dropdown toggles.
            builder.AddComponentParameter(11, "OnToggle", EventCallback.Factory.Create(this, OnToggle));
            builder.AddAttribute(12, "Toggle", (RenderFragment)RenderDropdownToggle);
            builder.AddAttribute(13, "Content", (RenderFragment)RenderDropdownContent);
            // Keeps the Dropdown instance so SaveFilters can call HideDropdown on it.
            builder.AddComponentReferenceCapture(14, value => this.TypeOfInformationDropdown = (Dropdown)value);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void RenderDropdownToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        // Both the active style and the counter follow the committed set, so unsaved checks leave
        // the button unchanged.
        builder.AddAttribute(2, "class", "relative btn btn--white w-full whitespace-nowrap " + (FilterIsSelected ? "btn--white-active" : ""));

        builder.OpenElement(3, "span");
        builder.AddContent(4, Localizer["FilterBar_TypeOfInformation"].Value);
        builder.CloseElement();

        builder.OpenComponent<FilterCounter>(5);
        builder.AddComponentParameter(6, "Count", this.TypesOfInformationFilter.Count);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderDropdownContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "px-4 py-3 space-y-3 w-full max-w-sm");

        builder.OpenRegion(2);
        RenderSearchBox(builder);
        builder.CloseRegion();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "max-h-80 overflow-y-auto overscroll-contain");
        builder.OpenRegion(5);
        RenderFacets(builder, false);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex justify-between");

        // Delete reports an empty set straight away, and Save reports the current working set;
        // both close the dropdown.
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "type", "button");
        builder.AddAttribute(10, "class", "btn");
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetFilters));
        builder.AddContent(12, Localizer["FilterBar_Delete"].Value);
        builder.CloseElement();

        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "type", "button");
        builder.AddAttribute(15, "class", "btn btn--dark");
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveFilters(true)));
        builder.AddContent(17, Localizer["FilterBar_Save"].Value);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderSearchBox(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");

        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "text");
        builder.AddAttribute(4, "placeholder", Localizer["FilterBar_InformationPlaceholder"].Value);
        builder.AddAttribute(5, "class", "px-4 py-2 pr-10 shadow outline-none text-sm text-trueGray-600 placeholder-trueGray-400 border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md");
        // Two-way binding written by hand. The value attribute shows SearchText, and oninput
        // writes it back on each keystroke. SetUpdatesAttributeName marks value as the attribute
        // this event changes, so the renderer keeps the browser field in step.
        builder.AddAttribute(6, "value", BindConverter.FormatValue(SearchText));
        builder.AddAttribute(7, "oninput", EventCallback.Factory.CreateBinder(this, value => SearchText = value, SearchText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        // The search icon button is static markup with no handler; filtering is driven by the
        // input alone.
        builder.AddMarkupContent(8, "<div class=\"absolute inset-y-0 right-0 pr-2 flex items-center\"><button type=\"button\" class=\"w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-100 focus:ring-2 focus:ring-inset focus:ring-trueGray-200\"><i class=\"text-trueGray-400 fas fa-search\"></i></button></div>");

        builder.CloseElement();
    }

    private void RenderFacets(RenderTreeBuilder builder, bool immediateCallback)
    {
        // One row is rendered per searched facet, and immediateCallback is passed through to every
        // checkbox handler.
        foreach (var facet in FacetsInternal)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "relative px-4 py-2 rounded-md hover:bg-trueGray-100 transition-colors flex items-start");

            // A facet without consolidated types gets fixed checkbox markup with no change
            // handler, so it cannot alter the selection.
            if (facet.Value.ConsolidatedTypes is null)
            {
                builder.AddMarkupContent(2, "<div class=\"flex items-center h-5\"><input id=\"check-0\" aria-describedby=\"check-0-description\" name=\"check-0\" type=\"checkbox\" class=\"focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>");

                builder.OpenRegion(3);
                RenderFacetText(builder, facet, "check-0", "check-0-description", immediateCallback);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "flex items-center h-5");
                builder.OpenElement(6, "input");
                builder.AddAttribute(7, "id", "check-" + facet.Value.Name);
                builder.AddAttribute(8, "aria-describedby", "check-3-description");
                builder.AddAttribute(9, "type", "checkbox");
                builder.AddAttribute(10, "class", "focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded");
                // The change value is cast to bool, the checkbox's new checked state.
                builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnTypesOfInformationFacetChanged(facet.Value.Name, (bool)e.Value!, immediateCallback)));
                // Checked when any type of this facet is in the working set, even if only some
                // are. One click on a partly selected facet therefore removes all of its types.
                builder.AddAttribute(12, "checked", this.TypesOfInformationFilterIntern.Any(f => f.FacetName == facet.Value.Name));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenRegion(13);
                RenderFacetText(builder, facet, "check-" + facet.Value.Name, "check-3-description", immediateCallback);
                builder.CloseRegion();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Renders the facet label with its count, for example 'Invoices (12)', then its description
    /// and one checkbox row per type returned by FilterConsolidatedTypes.
    /// </summary>
    private void RenderFacetText(RenderTreeBuilder builder, EvvitorSearchFacetValue<AggregatedFacetInfo> facet, string checkId, string descriptionId, bool immediateCallback)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ml-2 text-tiny border-box w-full");

        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "for", checkId);
        builder.AddAttribute(4, "class", "cursor-pointer block font-medium text-trueGray-800");
        builder.AddContent(5, facet.Value.Name);
        builder.AddContent(6, " (");
        builder.AddContent(7, facet.Count);
        builder.AddContent(8, ")");
        builder.CloseElement();

        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "id", descriptionId);
        builder.AddAttribute(11, "class", "text-trueGray-400 text-sm");
        builder.AddContent(12, facet.Value.Description);
        builder.CloseElement();

        foreach (var typeFilter in FilterConsolidatedTypes(facet.Value.ConsolidatedTypes))
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mt-2 relative flex items-start");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "flex items-center h-5");
            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "id", "check-" + typeFilter.Id);
            builder.AddAttribute(19, "aria-describedby", "check-3-0-description");
            builder.AddAttribute(20, "type", "checkbox");
            builder.AddAttribute(21, "class", "focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded");
            // The lambda captures this iteration's facet and type, so each checkbox reports its
            // own pair.
            builder.AddAttribute(22, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnSingleTypesOfInformationFilterChanged(facet.Value.Name, typeFilter.Id, (bool)e.Value!, immediateCallback)));
            // Checked when the working set holds an entry equal to a freshly built (facet, type)
            // model, so this relies on the model's equality.
            builder.AddAttribute(23, "checked", this.TypesOfInformationFilterIntern.Contains(new TypeOfInformationFilterModel(facet.Value.Name, typeFilter.Id)));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "ml-2 text-sm border-box w-full");
            builder.OpenElement(26, "label");
            builder.AddAttribute(27, "for", "check-" + typeFilter.Id);
            builder.AddAttribute(28, "class", "cursor-pointer text-trueGray-400");
            builder.AddContent(29, typeFilter.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion
}
