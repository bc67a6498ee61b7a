/*
 * Declares the inputs for a pair of previous and next buttons: two required click callbacks and
 * one disable flag for each direction. Both buttons are enabled by default, and the component has
 * no logic of its own beyond these parameters.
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
    public partial class PreviousNextButtons : ComponentBase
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

        /// <summary>
        /// EditorRequired only makes the editor warn when a parent leaves this out. It is not
        /// checked at runtime.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public EventCallback OnNextClicked { get; init; }

        [Parameter]
        [EditorRequired]
        public EventCallback OnPreviousClicked { get; init; }

        /// <summary>
        /// The two flags are independent, so either direction can be disabled without affecting the
        /// other.
        /// </summary>
        [Parameter]
        public bool IsNextDisabled { get; init; } = false;

        [Parameter]
        public bool IsPreviousDisabled { get; init; } = false;
    }
}
