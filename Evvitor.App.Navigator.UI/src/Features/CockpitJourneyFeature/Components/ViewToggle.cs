/*
 * Renders a labelled on/off switch whose state lives in IsEnabled. Clicking anywhere in the row
 * flips that value and re-renders, which updates the track colour, the knob position and
 * aria-checked together.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class ViewToggle : ComponentBase
{
    /// <summary>
    /// The switch starts in the on position. A parent passing IsEnabled overwrites the local value
    /// whenever it supplies parameters again.
    /// </summary>
    [Parameter]
    public bool IsEnabled { get; set; } = true;

    [Parameter]
    public string Title { get; init; }

    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private INavigationService NavigationService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "flex items-center justify-between");
        // The handler sits on the row rather than the button, so clicks on the title and on the
        // switch both bubble here and toggle exactly once.
        __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => IsEnabled = !IsEnabled));
        __builder.OpenElement(3, "span");
        __builder.AddAttribute(4, "class", "mr-3 cursor-pointer");
        __builder.OpenElement(5, "span");
        __builder.AddAttribute(6, "class", "text-sm text-trueGray-500");
        __builder.AddContent(7, Title);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(8, "\r\n    ");
        __builder.OpenElement(9, "button");
        __builder.AddAttribute(10, "type", "button");
        // The track is blue when on and grey when off, and the knob span below moves by
        // translate-x-3 to match.
        __builder.AddAttribute(11, "class", (IsEnabled ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-5 w-8 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600 disabled:cursor-not-allowed disabled:opacity-50");
        __builder.AddAttribute(12, "role", "switch");
        // aria-checked is written as the string "true" or "false" so assistive tools can read the
        // state of the role="switch" button.
        __builder.AddAttribute(13, "aria-checked", IsEnabled ? "true" : "false");
        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "aria-hidden", "true");
        __builder.AddAttribute(16, "class", (IsEnabled ? "translate-x-3" : "translate-x-0") + " pointer-events-none inline-block h-4 w-4 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
