/*
 * Renders a coloured KPI box with a warning icon, a label and a chevron button. While the box is
 * open and Content is set, it shows Content in a paragraph clamped to two lines. The background
 * shade comes from Color, and the value "red" turns the icon, label, button and content text red.
 * Clicking the chevron flips IsOpen and the box renders again.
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
public class KpiComponent : ComponentBase
{
    #region Properties

    [Parameter]
    public string Color { get; init; }

    [Parameter]
    public RenderFragment Content { get; init; }

    [Parameter]
    public string Label { get; init; }

    /// <summary>
    /// Defaults to true, so content is visible at first. Like any parameter, a parent render that
    /// passes IsOpen sets it again over the local toggle.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; } = true;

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
        // For Color "red" the box gets "bg-red-100". A null Color leaves "bg--100", which matches
        // no colour shade.
        builder.AddAttribute(1, "class", "relative w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden bg-" + Color + "-100 p-4");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex justify-between");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex items-center gap-1 " + (Color == "red" ? "text-red-600" : "text-trueGray-600"));
        // Unlike JourneyHeaderComponent, the warning triangle is shown for every Color, not only
        // for "red".
        builder.AddMarkupContent(6, "<i class=\"fas fa-triangle-exclamation\"></i>\r\n            ");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "font-semibold text-sm");
        builder.AddContent(9, Label);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(10, "\r\n        ");
        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "class", Color == "red" ? "text-red-600" : "text-trueGray-600");
        // Only the chevron button toggles, not the whole row. The chevron's class never changes,
        // so it does not rotate to show the state.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));
        builder.AddMarkupContent(14, "<i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        // A closed box, or one with no Content, shows only the label row.
        if (IsOpen && Content != null)
        {
            builder.OpenElement(15, "p");
            builder.AddAttribute(16, "class", "line-clamp-2 mt-1 leading-tight text-sm " + (Color == "red" ? "text-red-600" : "text-trueGray-600"));
            builder.AddContent(17, Content);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion
}
