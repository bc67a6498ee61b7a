/*
 * Renders the scrollable element list inside the dropdown panel, one list item component per entry
 * in AvailableElements, in the given order. It does no filtering of its own and only passes
 * FilterText and the selection callback through to each item.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeaderElementList : ComponentBase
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
    /// Available elements
    /// </summary>
    [Parameter, EditorRequired]
    public IImmutableList<IDetailElement> AvailableElements { get; init; } = ImmutableList<IDetailElement>.Empty;

    /// <summary>
    /// Optional text filter
    /// </summary>
    [Parameter]
    public string FilterText { get; init; }

    /// <summary>
    /// Callback which is invoked when the user selects an element
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<IDetailElement> OnElementSelected { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // max-h-48 with overflow-y-auto caps the height and scrolls longer lists.
        // overscroll-contain keeps the scroll from chaining to the page behind.
        builder.AddAttribute(1, "class", "overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full max-h-48");

        builder.OpenElement(2, "ul");
        builder.AddAttribute(3, "class", "text-trueGray-500 text-sm");

        // An empty list leaves an empty ul. Items carry no key, so Blazor matches them to existing
        // item components by position when the filtered list changes.
        foreach (var element in AvailableElements)
        {
            builder.OpenComponent<DetailsHeaderElementListItem>(4);
            builder.AddComponentParameter(5, "Element", element);
            // The parent's callback is wrapped with this component as receiver, so an item click
            // reaches the dropdown's OnElementSelectedInternal.
            builder.AddComponentParameter(6, "OnElementSelected", EventCallback.Factory.Create(this, OnElementSelected));
            builder.AddComponentParameter(7, "FilterText", FilterText);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
