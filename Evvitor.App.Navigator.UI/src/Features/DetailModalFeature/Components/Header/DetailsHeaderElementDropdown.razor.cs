/*
 * Renders a header dropdown. The toggle shows the selected element's icon and name, and the open
 * panel holds a text filter above a list of elements to switch to. Typing stores the text in
 * FilterText and re-renders this component, so GetFilteredAvailableElements narrows the list and
 * the same text is passed down for highlighting. Picking an item closes the dropdown through the
 * captured Dropdown reference, then forwards the element to the parent's OnElementSelected. The
 * filter is cleared whenever the dropdown toggles and whenever parameters are set.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeaderElementDropdown : ComponentBase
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
    /// Callback which is invoked when the user selects an element
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<IDetailElement> OnElementSelected { get; init; }

    /// <summary>
    /// The currently selected element
    /// </summary>
    [Parameter, EditorRequired]
    public IFullDetailElement SelectedElement { get; init; }

    /// <summary>
    /// List of available elements
    /// </summary>
    [Parameter, EditorRequired]
    public IImmutableList<IDetailElement> AvailableElements { get; init; } = ImmutableList<IDetailElement>.Empty;

    /// <summary>
    /// Reference to the dropdown component
    /// </summary>
    private Dropdown DropdownRef { get; set; }

    /// <summary>
    /// Text filter value
    /// </summary>
    private string FilterText { get; set; }

    #region Lifecycle Hooks

    protected override void OnParametersSet()
    {
        // Runs on every parameter update, including when the parent re-renders and passes
        // parameters again, so any typed filter text is dropped and the full list shows.
        ResetFilter();

        base.OnParametersSet();
    }

    #endregion

    /// <summary>
    /// Changes the text filter value
    /// </summary>
    /// <param name="text">The text filter value</param>
    private void ChangeFilterText(string text)
    {
        FilterText = text;
    }

    /// <summary>
    /// Gets the chevron icon class based on the dropdown state
    /// </summary>
    /// <returns>The chevron icon class</returns>
    private string GetChevron()
    {
        // DropdownRef is assigned only by the reference capture after the Dropdown renders, so on
        // the first render it is null and the chevron points down, as for a closed dropdown.
        if (!(DropdownRef?.IsDropdownOpen ?? false))
        {
            return "chevron-down";
        }

        return "chevron-up";
    }

    /// <summary>
    /// Returns the filtered available elements
    /// </summary>
    /// <returns>The filtered available elements</returns>
    private IImmutableList<IDetailElement> GetFilteredAvailableElements()
    {
        // Filtering starts at two characters. With FilterText "a" or "   " every element is
        // returned unchanged. With "ab" only elements whose Name contains "ab" in any case remain,
        // for example "Tab" or "ABC".
        if (string.IsNullOrWhiteSpace(FilterText) || FilterText.Length < 2)
        {
            return AvailableElements;
        }

        // A null Name never matches once a filter is active, because the null-conditional yields
        // null and the coalesce turns it into false.
        return AvailableElements.Where(e => e.Name?.Contains(FilterText, StringComparison.InvariantCultureIgnoreCase) ?? false)
                                .ToImmutableList();
    }

    /// <summary>
    /// Selects an element
    /// </summary>
    /// <param name="element">The element that should be selected</param>
    private async Task OnElementSelectedInternal(IDetailElement element)
    {
        // Hide dropdown
        DropdownRef?.HideDropdown();

        // The parent callback runs only after hiding, so the dropdown is already closed even if
        // the awaited parent handling takes time or throws.
        await OnElementSelected.InvokeAsync(element);
    }

    /// <summary>
    /// Resets the text filter
    /// </summary>
    private void ResetFilter()
    {
        // Kept parameterless so it can be bound directly as the Dropdown's OnToggle callback.
        ChangeFilterText(string.Empty);
    }

    /// <summary>
    /// Sequence numbers are fixed literals per call site, which Blazor's diffing relies on. Keep
    /// them unique and in source order, including inside the nested fragments, when adding or
    /// moving elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-1");

        builder.OpenComponent<Dropdown>(2);
        // The callback has this component as receiver, so each toggle both clears the filter and
        // re-renders this component, and the panel opens with the full list.
        builder.AddComponentParameter(3, "OnToggle", EventCallback.Factory.Create(this, ResetFilter));
        builder.AddComponentParameter(4, "FullWidth", true);
        builder.AddComponentParameter(5, "Strategy", PopperStrategy.Fixed);
        builder.AddComponentParameter(6, "Offset", new double[] { 0, 2 });
        // The chevron direction is read from the dropdown's open state each time this fragment is
        // rendered.
        builder.AddAttribute(7, "Toggle", (RenderFragment)(toggleBuilder =>
        {
            toggleBuilder.OpenElement(8, "div");
            toggleBuilder.AddAttribute(9, "class", "flex w-full items-center justify-between gap-2 p-1 pr-2 border border-blue-600 rounded cursor-pointer");

            toggleBuilder.OpenElement(10, "div");
            toggleBuilder.AddAttribute(11, "class", "flex items-center gap-2");

            toggleBuilder.OpenElement(12, "div");
            toggleBuilder.AddAttribute(13, "class", "flex flex-shrink-0 items-center justify-center w-12 h-12");
            toggleBuilder.OpenComponent<ImageIcon>(14);
            toggleBuilder.AddComponentParameter(15, "HoverText", SelectedElement.TypeName);
            toggleBuilder.AddComponentParameter(16, "TypeId", SelectedElement.Type);
            toggleBuilder.AddComponentParameter(17, "BpmnTypeId", SelectedElement.BpmnType);
            // The image URL is looked up from the base URI, company short name and tenant id
            // supplied by NavigationService.
            toggleBuilder.AddComponentParameter(18, "ImageUrl", ElementUtils.GetFromImageCache(SelectedElement,
                                                                                               NavigationService.BaseUri,
                                                                                               NavigationService.GetCompanyShortName(),
                                                                                               NavigationService.GetTenantId(false),
                                                                                               80,
                                                                                               80));
            toggleBuilder.CloseComponent();
            toggleBuilder.CloseElement();

            toggleBuilder.OpenElement(19, "h2");
            toggleBuilder.AddAttribute(20, "class", "leading-tight font-bold text-lg text-trueGray-800 line-clamp-2");
            toggleBuilder.AddContent(21, SelectedElement.Name);
            toggleBuilder.CloseElement();

            toggleBuilder.CloseElement();

            toggleBuilder.OpenElement(22, "button");
            toggleBuilder.AddAttribute(23, "class", "flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
            toggleBuilder.OpenElement(24, "i");
            toggleBuilder.AddAttribute(25, "class", "fas fa-" + GetChevron() + " text-trueGray-400");
            toggleBuilder.CloseElement();
            toggleBuilder.CloseElement();

            toggleBuilder.CloseElement();
        }));
        builder.AddAttribute(26, "Content", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(27, "div");
            contentBuilder.AddAttribute(28, "class", "px-4 pt-4 pb-2");
            contentBuilder.OpenComponent<TextFilter>(29);
            // Each change from TextFilter is stored and, through the receiver, re-renders this
            // component. Value feeds the stored text back, so a reset to empty also clears the
            // input.
            contentBuilder.AddComponentParameter(30, "OnValueChanged", EventCallback.Factory.Create<string>(this, ChangeFilterText));
            contentBuilder.AddComponentParameter(31, "Value", FilterText);
            contentBuilder.AddComponentParameter(32, "Type", TextFilterType.Modern);
            contentBuilder.AddComponentParameter(33, "Placeholder", Localizer["DetailsHeaderElementSelector_TextFilter_Placeholder"].Value);
            contentBuilder.AddComponentParameter(34, "Icon", "fas fa-filter text-trueGray-400");
            contentBuilder.AddComponentParameter(35, "OutlineAlwaysVisible", true);
            contentBuilder.CloseComponent();
            contentBuilder.CloseElement();

            contentBuilder.OpenComponent<DetailsHeaderElementList>(36);
            // The list gets the already filtered elements plus the raw FilterText, which its items
            // use only for highlighting.
            contentBuilder.AddComponentParameter(37, "AvailableElements", GetFilteredAvailableElements());
            contentBuilder.AddComponentParameter(38, "OnElementSelected", EventCallback.Factory.Create<IDetailElement>(this, OnElementSelectedInternal));
            contentBuilder.AddComponentParameter(39, "FilterText", FilterText);
            contentBuilder.CloseComponent();
        }));
        // GetChevron and OnElementSelectedInternal both tolerate this reference still being null
        // before the capture runs.
        builder.AddComponentReferenceCapture(40, component => DropdownRef = (Dropdown)component);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
