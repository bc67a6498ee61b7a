/*
 * Renders a user's avatar and name as two sibling blocks with no shared root element: a round box
 * holding the user's initials and a bold, truncated name, both read from the User parameter.
 */
#region

using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Fluxor;

#endregion

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class PersonaComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    [Parameter] public User User { get; init; }
    
    /// <summary>
    /// Both use null-conditional access, so a missing User yields null content instead of an
    /// exception.
    /// </summary>
    private string UserInitials => User?.GetInitials();
    private string UserName => User?.Name;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "data-id", "user-initials");
        builder.AddAttribute(4, "class", "flex items-center justify-center flex-shrink-0 rounded-full w-12 h-12 bg-trueGray-100 overflow-hidden");
        builder.AddContent(5, UserInitials);
        builder.CloseElement();
        builder.CloseElement();

        // The name paragraph truncates inside an overflow-hidden wrapper, so a long name does not
        // widen the layout.
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "overflow-hidden");
        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "data-id", "user-name");
        builder.AddAttribute(11, "class", "font-bold truncate");
        builder.AddContent(12, UserName);
        builder.CloseElement();
        builder.CloseElement();
    }
}
