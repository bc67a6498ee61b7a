/*
 * Code-behind for a Blazor tooltip component that needs an authorized user; it takes markup
 * Content and Text plus a TextClass string, and gets date, navigation, localization and Fluxor
 * dispatcher services injected.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class Tooltip
{
    /// <summary>
    /// A MarkupString is rendered as raw HTML rather than encoded text.
    /// </summary>
    [Parameter] public MarkupString Content { get; init; }
    [Parameter] public MarkupString Text { get; init; }
    [Parameter] public string TextClass { get; init; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
}
