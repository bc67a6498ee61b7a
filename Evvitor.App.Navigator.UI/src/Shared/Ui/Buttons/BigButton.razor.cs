/*
 * Code-behind for a large button with an icon and a title. Clicks go through OnClickInternal,
 * which forwards to the parent's OnClick callback only when the button is enabled and a handler is
 * bound. ButtonIcon and ButtonTitle are marked EditorRequired, while the tooltip and the disabled
 * flag are optional.
 */
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Buttons
{
    [Authorize]
    public partial class BigButton : ComponentBase
    {
        //Dependency Injection
        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Parameter]
        [EditorRequired]
        public string ButtonIcon { get; init; }

        [Parameter]
        [EditorRequired]
        public string ButtonTitle { get; init; }

        [Parameter]
        public string ButtonTooltip { get; init; } = null;

        [Parameter]
        public bool IsDisabled { get; init; } = false;

        [Parameter]
        public EventCallback OnClick { get; init; }

        /// <summary>
        /// Used as the click handler so the disabled check applies even if the markup still raises
        /// the event.
        /// </summary>
        private async Task OnClickInternal()
        {
            // A disabled button swallows the click without notifying the parent.
            if (IsDisabled)
                return;

            // A default EventCallback has no delegate, so an unbound OnClick is skipped.
            if (OnClick.HasDelegate)
                await OnClick.InvokeAsync();
        }
    }
}
