using System;
using System.Collections.Immutable;


namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models
{
    /// <summary>
    /// abstract base class for actions
    /// </summary>
    public abstract record ActionBase
    {
        /// <summary>
        /// a short description of the action
        /// </summary>
        public abstract string Description { get; set; }
        /// <summary>
        /// a due date may be added if the action has to be committed within a certain deadline 
        /// when no due date is given the value will be set to DateTime.MinValue
        /// </summary>
        public DateTime DueDate { get; init; } = DateTime.MinValue;
        /// <summary>
        /// the unique id of this action
        /// </summary>
        public Guid Id { get; init; } = default!;
        /// <summary>
        /// references all users that are involved on this action (not limited to the current user). E.g. if the action was started and assigned to user A by user B and user A completed the action, both users A and B are listed as assigned users even though only user A is the current user of the action
        /// </summary>
        public ImmutableArray<Guid> InvolvedUserIds { get; init; } = ImmutableArray.Create<Guid>();
        /// <summary>
        /// the name of the action
        /// </summary>
        public abstract string Name { get; set; }
        /// <summary>
        /// indicates the priority of the action
        /// </summary>
        public Priority Priority { get; init; } = default!;
        /// <summary>
        /// in case of a process action, this id will be filled with the process definition id, otherwise it will be uuid.empty
        /// </summary>
        public Guid ProcessDefinitionId { get; init; } = default!;
        /// <summary>
        /// indicates whether the action can be edited by the user or not
        /// </summary>
        public bool ReadOnly { get; init; } = false;
        /// <summary>
        /// the timestamp when the action was created by the assigned user
        /// </summary>
        public DateTime StartDate { get; init; } = default!;
        /// <summary>
        /// returns wether the task has been completed, was rejected or reassigned
        /// </summary>
        public State State { get; init; } = default!;
        /// <summary>
        /// type of the action
        /// </summary>
        public ActionType Type { get; init; } = default!;
        /// <summary>
        /// the currently assigned user
        /// </summary>
        public Guid UserId { get; init; } = default!;

    }
}
