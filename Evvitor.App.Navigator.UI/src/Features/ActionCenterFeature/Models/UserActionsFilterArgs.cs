using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using System;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models
{
    /// <summary>
    /// Filter arguments for the user action list; records allow changes through with-expressions.
    /// </summary>
    public record UserActionsFilterArgs
    {
        /// <summary>
        /// Clears every filter criterion but keeps the chosen sort order.
        /// </summary>
        public UserActionsFilterArgs Reset() => new() { SortBy = SortBy };

        /// <summary>
        /// Computed on each read, so it always matches the current criteria.
        /// </summary>
        public int FilterCount => GetFilterCount();
        /// <summary>
        /// the text entered to the search bar
        /// </summary>
        public string? SearchText { get; init; }
        /// <summary>
        /// the status of the action (completed/open)
        /// </summary>
        public State? State { get; init; }
        /// <summary>
        /// the type of the action (user action/approval)
        /// </summary>
        public ActionType? Type { get; init; }
        /// <summary>
        /// the users involved in the action (completed by or reassigned by)
        /// </summary>
        public ImmutableList<UserRef> Involved { get; init; } = [];
        /// <summary>
        /// the lower and upper bound of the due date
        /// </summary>
        public DateTimeSet DueDate { get; init; } = DateTimeSet.Empty;
        /// <summary>
        /// the way the user action list should be sorted
        /// </summary>
        public ActionGrouping SortBy { get; set; } = ActionGrouping.Status;

        /// <summary>
        /// Each involved user counts separately, as does each set due date bound, e.g. search text,
        /// two users and a lower bound give 4.
        /// </summary>
        private int GetFilterCount()
            => 0
            + (string.IsNullOrWhiteSpace(SearchText) ? 0 : 1)
            + (State is null ? 0 : 1)
            + (Type is null ? 0 : 1)
            + Involved.Count
            + (DueDate.LowerBound is null ? 0 : 1)
            + (DueDate.UpperBound is null ? 0 : 1);
    }
}
