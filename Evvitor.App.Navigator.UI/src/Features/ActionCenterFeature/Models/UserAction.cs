namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models
{
    /// <summary>
    /// a user action which is assigned to a user by a defined role within a business process
    /// </summary>
    public record UserAction : InstanceRelatedActionBase
    {
        /// <summary>
        /// a short description of the action
        /// </summary>
        public override string Description { get; set; }
        /// <summary>
        /// the name of the action
        /// </summary>
        public override string Name { get; set; }
    }
}
