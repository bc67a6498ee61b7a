using Evvitor.Abstractions.Models.Views;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

/// <summary>
/// Category, group and property from the view configuration that place one detail entry in the
/// modal.
/// </summary>
public interface IDetailUiInformation
{
    ICategory Category { get; }
    IGroup Group { get; }
    IProperty Property { get; }

    /// <summary>
    ///     Indicates that the property corresponds to a group
    /// </summary>
    bool PropertyNameMatchesGroupName { get; }

    /// <summary>
    ///     Indicates that the description should be displayed as an InfoIcon of a label
    /// </summary>
    bool ShowDescriptionAsTooltip { get; }
}
