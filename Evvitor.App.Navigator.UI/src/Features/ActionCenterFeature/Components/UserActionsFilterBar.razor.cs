namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Threading.Tasks;

    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;

    using Evvitor.App.Navigator.Models;
    using Evvitor.App.Navigator.UI.Extensions;
    using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
    using Evvitor.App.Navigator.UI.Models;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;
    using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
    using Evvitor.Base.Components;

    using Fluxor;
    using State = Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models.State;

    /// <summary>
    /// The user actions filter bar.
    /// </summary>
    [Authorize]
    public partial class UserActionsFilterBar : ComponentBase
    {
        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Gets the set of all (unfiltered) users.
        /// </summary>
        [Parameter]
        public ImmutableArray<UserRef> AllUsers { get; init; } = ImmutableArray.Create<UserRef>();

        /// <summary>
        /// The callback to call when the filter changes.
        /// </summary>
        [Parameter]
        public EventCallback<UserActionsFilterArgs> OnFilterChanged { get; init; }

        /// <summary>
        /// Gets the current filter arguments.
        /// </summary>
        [Parameter]
        public UserActionsFilterArgs CurrentFilterArgs { get; init; } = new UserActionsFilterArgs();

        /// <summary>
        /// Filter state change by date.
        /// </summary>
        /// <param name="dueDate">The due date.</param>
        private async Task FilterDate(DateTimeSet dueDate)
        {
            // The component never changes its own filter state; it builds a copy with one field
            // replaced and hands it to the parent, which must pass the new arguments back for the
            // bar to reflect the change.
            var newArgs = this.CurrentFilterArgs with { DueDate = dueDate };
            await this.OnFilterChanged.InvokeAsync(newArgs);
        }

        /// <summary>
        /// Change filter by the set of involved participants.
        /// </summary>
        /// <param name="involved">The set of involved participants to filter by.</param>
        /// <returns>A very simple task.</returns>
        private async Task FilterInvolved(IEnumerable<UserRef> involved)
        {
            // The participants are copied into an immutable list so the filter arguments do not
            // share a collection the participant filter may keep changing.
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs with { Involved = involved.ToImmutableList() });
        }

        /// <summary>
        /// Change filter by the state of actions.
        /// </summary>
        /// <param name="state">The desired action state.</param>
        /// <returns>A very simple task.</returns>
        private async Task FilterState(State? state)
        {
            // A null state is passed through unchanged and stands for no state filter.
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs with { State = state });
        }

        /// <summary>
        /// Change filter by the search term entered inside the search box.
        /// </summary>
        /// <param name="searchText">The desired filter text.</param>
        /// <returns>A very simple task.</returns>
        private async Task FilterText(string searchText)
        {
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs with { SearchText = searchText });
        }

        /// <summary>
        /// Change filter by the action type.
        /// </summary>
        /// <param name="type">The type to filter by.</param>
        /// <returns>A very simple task.</returns>
        private async Task FilterType(ActionType? type)
        {
            // A null type is passed through unchanged and stands for no type filter.
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs with { Type = type });
        }

        private async Task ResetFilter()
        {
            // Reset is delegated to the filter arguments, so which fields are cleared is decided
            // there, not here.
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs.Reset());
        }

        private async Task SetSortBar(ActionGrouping sortBy)
        {
            // Grouping is carried in the SortBy field; both the state and the priority labels in
            // the group-by button call this.
            await this.OnFilterChanged.InvokeAsync(this.CurrentFilterArgs with { SortBy = sortBy });
        }
    }
}
