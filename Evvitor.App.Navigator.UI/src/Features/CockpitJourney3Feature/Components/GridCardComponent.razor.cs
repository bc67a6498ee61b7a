/*
 * Renders a collapsible card whose header shows an icon, a title and a count in parentheses, with
 * the caller's Content shown below it only while the card is open. Clicking anywhere in the header
 * flips IsOpen, and the component then renders again. The chevron rotates to match the open state.
 * The Padding flag decides whether the horizontal padding sits on the whole card or only on the
 * header.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.Lists;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.Client;
using Evvitor.Service.Search.Client;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class GridCardComponent : ComponentBase
{
    #region Properties

    [Parameter]
    public RenderFragment Content { get; init; }

    [Parameter]
    public string Count { get; init; }

    [Parameter]
    public string Icon { get; init; }

    [Parameter]
    public string IconColor { get; init; }

    [Parameter]
    public string IconLib { get; init; } = "duotone";

    /// <summary>
    /// Starts false unless the parent passes a value, so the card opens collapsed. The header click
    /// changes it locally, but a parent render that passes IsOpen sets it again and replaces that
    /// local value.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public string Title { get; init; }

    /// <summary>
    /// When true the whole card is padded, so Content is inset too. When false only the header gets
    /// horizontal padding, so Content can span the full card width.
    /// </summary>
    [Parameter]
    public bool Padding { get; init; } = true;

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Padding true the outer class ends in "p-4" and the header adds nothing. With
        // Padding false it ends in "pt-4" and the header gets "px-4" instead.
        builder.AddAttribute(1, "class", "bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] pb-2 " + (Padding ? "p-4" : "pt-4"));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-end justify-between mb-2 cursor-pointer " + (Padding ? "" : "px-4"));
        // The callback is bound to this component, so the toggle is followed by a render that
        // shows or hides Content and rotates the chevron.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));

        builder.OpenElement(5, "label");
        builder.AddAttribute(6, "class", "font-semibold text-sm text-trueGray-800 inline-flex items-center space-x-1");
        builder.OpenElement(7, "i");
        // With the default IconLib "duotone", Icon "star" and IconColor "amber-500" this yields
        // "fa-duotone fa-fw fa-lg fa-star text-amber-500". An empty part leaves a bare "fa-" or
        // "text-" in the class.
        builder.AddAttribute(8, "class", "fa-" + IconLib + " fa-fw fa-lg fa-" + Icon + " text-" + IconColor);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n            ");
        builder.OpenElement(10, "span");
        builder.AddContent(11, Title);
        builder.AddContent(12, " ");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "text-trueGray-500 text-xs");
        builder.AddContent(15, "(");
        // Count is written between literal parentheses, so a null or empty Count still renders as
        // "()".
        builder.AddContent(16, Count);
        builder.AddContent(17, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\r\n        ");
        // The button has no handler of its own; a click on it bubbles to the header div, which
        // does the toggling.
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "text-sm text-trueGray-500 flex-shrink-0");
        builder.OpenElement(21, "i");
        builder.AddAttribute(22, "class", "fas fa-chevron-down " + (IsOpen ? "-rotate-180" : ""));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The sequence number 23 is only used in this branch, which keeps the diff stable whether
        // Content is present or not.
        if (IsOpen)
        {
            builder.AddContent(23, Content);
        }

        builder.CloseElement();
    }

    #endregion
}
