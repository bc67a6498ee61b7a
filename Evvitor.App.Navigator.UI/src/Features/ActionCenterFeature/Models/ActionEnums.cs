/*
 * Enumerations for the action center: grouping keys, action state, priority and action kind. Each
 * enum starts at zero, so a defaulted value reads as Status, NotStarted, Low or User.
 */
namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;

public enum ActionGrouping
{
    Status,
    Priority,
}

public enum State
{
    NotStarted,
    Started,
    Finished,
}

public enum Priority
{
    Low,
    Medium,
    High,
}

public enum ActionType
{
    User,
    Manual,
    Service,
    Script,
    Send,
    Receive,
    BusinessRule,
}
