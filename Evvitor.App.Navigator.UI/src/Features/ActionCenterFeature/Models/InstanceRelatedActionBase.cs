using System;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models
{
    /// <summary>
    /// Adds the process definition and instance ids for actions tied to a running process; for
    /// other actions both ids are left at Guid.Empty.
    /// </summary>
    public abstract record InstanceRelatedActionBase : ActionBase
    {
        /// <summary>
        /// in case of a process action, this id will be filled with the process definition id, otherwise it will be set to uuid.empty
        /// </summary>
        public Guid DefinitionId { get; init; } = default!;

        /// <summary>
        /// in case of a process action, this id will be filled with the process instance id, otherwise it will be set to uuid.empty
        /// </summary>
        public Guid ProcessInstanceId { get; init; } = default!;
    }
}
