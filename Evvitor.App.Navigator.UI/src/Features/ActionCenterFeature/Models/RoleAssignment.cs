using Evvitor.App.Navigator.Models;
using System;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models
{
    /// <summary>
    /// contains infos about a role assignment to a defined user
    /// </summary>
    public record RoleAssignment
    {
        /// <summary>
        /// picture and name of the user
        /// </summary>
        public UserRef User { get; set; }
        /// <summary>
        /// the id of the role assigned to the user
        /// </summary>
        public Guid AssignedRole { get; set; }
    }
}
