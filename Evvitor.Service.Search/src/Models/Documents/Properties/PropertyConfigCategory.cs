using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Service.Search.Models.Documents.Properties;

/// <summary>
/// A category has multiple groups.
/// </summary>
record PropertyConfigCategory : ICategory
{

    #region Public Properties

    /// <summary>
    /// Category description.
    /// </summary>
    public string Description { get; init; } = default!;

    /// <summary>
    /// Display name of the category.
    /// </summary>
    public string DisplayName { get; init; } = default!;

    /// <summary>
    /// Collection of groups.
    /// </summary>
    public List<PropertyConfigGroup> Groups { get; init; } = [];

    /// <summary>
    /// A name.
    /// </summary>
    public string Name { get; init; } = default!;

    /// <summary>
    /// Category tooltip.
    /// </summary>
    public string Tooltip { get; init; } = default!;

    #endregion

    #region Explicit "I" Interface Properties

    /// <summary>
    /// Explicit implementations keep the interface view apart from the public init properties, so
    /// both read the same values.
    /// </summary>
    string ICategory.Description => Description;

    string ICategory.DisplayName => DisplayName;

    /// <summary>
    /// The interface exposes groups as IEnumerable&lt;IGroup&gt;, so callers only read them; the
    /// concrete List stays reachable through the record type, which JSON fills in.
    /// </summary>
    IEnumerable<IGroup> ICategory.Groups => Groups;

    string ICategory.Name => Name;

    string ICategory.Tooltip => Tooltip;

    #endregion

}
