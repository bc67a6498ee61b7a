/*
 * Renders a small removable pill for one element in a dynamic group filter. The pill shows a
 * colored three-letter type badge, the element name truncated with a tooltip holding the full
 * name, and a remove button. The button only reports its ElementIndex to the parent through
 * OnRemoveElement, and the parent does the removal.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class DynamicGroupFilterElementComponent : ComponentBase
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
    public UiElement Element { get; init; }

    [Parameter]
    public int ElementIndex { get; init; }

    [Parameter]
    public EventCallback OnRemoveElement { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The lowercased type becomes part of the sy-{type}-fg-dark and sy-{type}-bg-light class
        // names, so the badge colors depend on CSS classes existing for each type key.
        var typeKey = Element.Type.ToLower();

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class",
            "relative group p-[0.250rem] rounded-full bg-trueGray-200 flex items-center gap-1 cursor-default max-w-[150px]");

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class",
            "sy-" + typeKey + "-fg-dark sy-" + typeKey +
            "-bg-light font-medium text-xs rounded-full h-5 px-1.5 flex-shrink-0 inline-flex items-center");
        // The badge shows the first three letters of TypeName in upper case, so TypeName must have
        // at least three characters or Substring throws.
        builder.AddContent(4, Element.TypeName.Substring(0, 3).ToUpper());
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n    ");

        // The name is truncated inside the pill, which is capped at 150px wide, so the tooltip
        // repeats the full name.
        builder.OpenComponent<PopperTooltip>(6);
        builder.AddComponentParameter(7, "ReferenceClasses", "truncate");
        builder.AddAttribute(8, "Reference", (RenderFragment)(referenceBuilder =>
        {
            referenceBuilder.OpenElement(9, "span");
            referenceBuilder.AddAttribute(10, "class", "text-black text-xs truncate block");
            referenceBuilder.AddContent(11, Element.Name);
            referenceBuilder.CloseElement();
        }));
        builder.AddAttribute(12, "ToolTip", (RenderFragment)(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(13, Element.Name);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\r\n    ");

        builder.OpenElement(15, "button");
        // ElementIndex is passed as the callback argument so the parent can tell which element in
        // its list to remove.
        builder.AddAttribute(16, "onclick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRemoveElement.InvokeAsync(ElementIndex)));
        builder.AddAttribute(17, "type", "button");
        builder.AddAttribute(18, "class",
            "text-trueGray-500 w-5 h-5 rounded-full transition-all duration-300 cursor-pointer group-hover:bg-trueGray-300 ring-2 ring-transparent focus:ring-trueGray-400 outline-none flex-shrink-0 inline-flex items-center justify-center");
        builder.AddMarkupContent(19, "<i class=\"fas fa-xmark\"></i>");
        builder.CloseElement();

        builder.CloseElement();
    }
}
