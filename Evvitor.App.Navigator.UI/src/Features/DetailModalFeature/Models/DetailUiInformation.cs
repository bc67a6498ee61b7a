/*
 * Places one property within its category and group, and derives two display flags from their
 * names and description.
 */
using Evvitor.Abstractions.Models.Views;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record DetailUiInformation(
    ICategory Category,
    IGroup Group,
    IProperty Property) : IDetailUiInformation
{
    /// <summary>
    /// True only when the group holds exactly one property and its name equals the group name,
    /// ignoring case; a null property, name or group yields false.
    /// </summary>
    public bool PropertyNameMatchesGroupName =>
        Property?.DisplayName?.Equals(Group?.DisplayName, StringComparison.InvariantCultureIgnoreCase) ==
        true &&
        Group?.Properties.Count() == 1;

    // Show property description as tooltip, if property name differs from property description
    public bool ShowDescriptionAsTooltip =>
        Property?.DisplayName?.Equals(Property?.Description, StringComparison.InvariantCultureIgnoreCase) ==
        false &&
        !string.IsNullOrWhiteSpace(Property?.Description);
}
