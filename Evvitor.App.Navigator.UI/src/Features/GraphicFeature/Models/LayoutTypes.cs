/*
 * String keys that name graphic layouts. Each key joins a layout family (flow, app swimlanes or
 * role swimlanes) to an orientation with an underscore.
 */
namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

public static class LayoutTypes
{
    public const string FLOW_HORIZONTAL = "flow_horizontal";
    public const string FLOW_VERTICAL = "flow_vertical";
    /// <summary>
    /// The swimlane families use a hyphen inside the family part, so splitting on the underscore
    /// still gives two parts, e.g. "swimlane-apps_vertical" gives "swimlane-apps" and "vertical".
    /// </summary>
    public const string SWIMLANE_APPS_HORIZONTAL = "swimlane-apps_horizontal";
    public const string SWIMLANE_APPS_VERTICAL = "swimlane-apps_vertical";
    public const string SWIMLANE_ROLES_HORIZONTAL = "swimlane-roles_horizontal";
    public const string SWIMLANE_ROLES_VERTICAL = "swimlane-roles_vertical";
}
