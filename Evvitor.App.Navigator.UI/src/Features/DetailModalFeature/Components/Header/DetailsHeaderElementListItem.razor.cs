/*
 * Renders one clickable row of the element list: a small type icon and the element name, truncated
 * and shown in full in a tooltip. When the filter text has at least two characters, the name is
 * returned with highlighting from ReturnHighlightedText. Otherwise it is HTML-encoded. Clicking
 * the row passes the element up through OnElementSelected.
 */
using System.Net;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeaderElementListItem : ComponentBase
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
    /// Element to render
    /// </summary>
    [Parameter, EditorRequired]
    public IDetailElement Element { get; init; }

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

    /// <summary>
    /// Returns the element name, highlights the given filter text
    /// </summary>
    /// <returns>The element name or the element name with highlighted text</returns>
    private string GetElementName()
    {
        // We need at least 2 chars in the filter text
        if (string.IsNullOrWhiteSpace(FilterText) || FilterText.Length < 2)
        {
            // The result is emitted as a MarkupString, which is raw markup, so the plain name is
            // HTML-encoded here. A name like "A<B" then renders as text, not as a tag.
            return WebUtility.HtmlEncode(Element.Name);
        }

        // The threshold matches the dropdown's list filtering, so highlighting starts exactly when
        // the list narrows. A null Name yields null instead of calling the extension.
        return Element.Name?.ReturnHighlightedText(FilterText);
    }

    /// <summary>
    /// Selects the given dropdown item
    /// </summary>
    private async Task SelectElement()
    {
        // Completes when the parent's handler does. In the dropdown, that handler hides the panel
        // before its own parent sees the element.
        await OnElementSelected.InvokeAsync(Element);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null element renders nothing, not even an empty row.
        if (Element == null)
        {
            return;
        }

        builder.OpenElement(0, "li");
        // The callback has this item as receiver, so a click also re-renders this item after the
        // selection handler finishes.
        builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectElement));
        builder.AddAttribute(2, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
        // Every row gets the same data-id value, so it marks rows as element items without telling
        // them apart.
        builder.AddAttribute(3, "data-id", "detail-element-item");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex gap-2 items-center");

        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "flex-shrink-0 text-trueGray-500 w-4 h-4");
        builder.OpenComponent<ImageIcon>(8);
        builder.AddComponentParameter(9, "TypeId", Element.Type);
        builder.AddComponentParameter(10, "BpmnTypeId", Element.BpmnType);
        builder.AddComponentParameter(11, "HoverText", Element.TypeName);
        builder.AddComponentParameter(12, "HideBackgroundColor", true);
        builder.CloseComponent();
        builder.CloseElement();

        // GetElementName runs once for the truncated reference text and once for the tooltip, so
        // both show the same highlighted or encoded name.
        builder.OpenComponent<PopperTooltip>(13);
        builder.AddComponentParameter(14, "ReferenceClasses", "truncate");
        builder.AddAttribute(15, "Reference", (RenderFragment)(referenceBuilder =>
        {
            referenceBuilder.OpenElement(16, "p");
            referenceBuilder.AddAttribute(17, "class", "text-sm font-normal text-trueGray-500 truncate block");
            referenceBuilder.AddContent(18, new MarkupString(GetElementName()));
            referenceBuilder.CloseElement();
        }));
        builder.AddAttribute(19, "ToolTip", (RenderFragment)(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(20, new MarkupString(GetElementName()));
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }
}
