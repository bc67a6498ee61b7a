/*
 * Renders a pill-shaped button that shows Title, takes its background, text and hover colours from
 * Color, and invokes OnClick when clicked.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class AutocompleteTag : ComponentBase
{
    [Parameter]
    public string Color { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With Color "blue" this gives "bg-blue-100 text-blue-500 hover:bg-blue-200".
        var colorClasses = $"bg-{Color}-100 text-{Color}-500 hover:bg-{Color}-200";

        builder.OpenElement(0, "button");
        // Adapts the parameterless OnClick to the MouseEventArgs signature of the click event.
        builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddAttribute(2, "class", "inline-block items-center " + colorClasses + " transition-all rounded-full px-2.5 text-xs whitespace-nowrap py-1");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex items-center justify-between");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class");
        builder.AddContent(7, Title);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
