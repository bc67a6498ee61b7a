/*
 * Code-behind for an authorized Blazor component that takes an action State from its parent and
 * receives date, navigation, localizer and Fluxor dispatcher services by injection.
 */
namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;

    using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;

    using Fluxor;

    /// <summary>
    /// The action state component.
    /// </summary>
    [Authorize]
    public partial class ActionStateIndicator : ComponentBase
    {
        /// <summary>
        /// The framework sets injected properties after construction, so they are not usable from a
        /// constructor.
        /// </summary>
        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// The parent sets this parameter; until it does, it holds its type's default value.
        /// </summary>
        [Parameter]
        public State State { get; set; }
    }
}
