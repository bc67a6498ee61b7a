using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Service.Search.Models.Documents.Properties;

/// <summary>
/// Group has multiple properties.
/// </summary>
record PropertyConfigGroup : IGroup
{
    #region Public Properties

    /// <summary>
    /// Group description.
    /// </summary>
    public string Description { get; init; } = default!;

    /// <summary>
    /// Display name of the group.
    /// </summary>
    public string DisplayName { get; init; } = default!;

    /// <summary>
    /// A group name.
    /// </summary>
    public string Name { get; init; } = default!;

    /// <summary>
    /// Collection of properties.
    /// </summary>
    public List<PropertyConfigProperty> Properties { get; init; } = [];

    /// <summary>
    /// Group tooltip.
    /// </summary>
    public string Tooltip { get; init; } = default!;

    #endregion

    #region Explicit "I" Properties

    /// <summary>
    /// These explicit members forward to the public properties, so both views always show the same
    /// data.
    /// </summary>
    string IGroup.Description => Description;

    string IGroup.DisplayName => DisplayName;

    string IGroup.Name => Name;

    /// <summary>
    /// Properties is widened to IEnumerable&lt;IProperty&gt; here, so interface users get a
    /// read-only sequence while deserialization still fills the concrete List.
    /// </summary>
    IEnumerable<IProperty> IGroup.Properties => Properties;

    string IGroup.Tooltip => Tooltip;

    #endregion

}
