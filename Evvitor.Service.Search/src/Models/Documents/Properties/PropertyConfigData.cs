/*
 * Holds one view's property configuration as a tree of categories, groups and properties, and
 * exposes it through the view configuration interfaces. The lookups chain: a property lookup
 * resolves its group, which resolves its category, so a missing name at any level gives null.
 */
namespace Evvitor.Service.Search.Models.Documents.Properties;

using Evvitor.Abstractions.Models.Views;

internal record PropertyConfigData : IViewConfigurationWithAccessMethods
{
    public List<PropertyConfigCategory> Categories { get; init; } = [];

    public string? Facet { get; init; }

    public bool IsViewer { get; init; }

    public int Lcid { get; init; }

    public string? Type { get; init; }

    /// <summary>
    /// The interface sees the concrete list of categories as a sequence of the category interface.
    /// </summary>
    IEnumerable<ICategory> IViewConfiguration.Categories => Categories;

    string? IViewConfiguration.Facet => Facet;

    bool IViewConfiguration.IsViewer => IsViewer;

    int IViewConfiguration.Lcid => Lcid;

    string? IViewConfiguration.Type => Type;

    /// <summary>
    /// Searches every group of every category, so one name used in several groups returns all
    /// matches, and an unknown name returns an empty sequence.
    /// </summary>
    public IEnumerable<IProperty> FindProperties(string name)
        => Categories.SelectMany(c => c.Groups.SelectMany(g => g.Properties.Where(p => p.Name == name)));

    public ICategory? GetCategory(string name)
        => Categories.Find(c => c.Name == name);

    public IGroup? GetGroup(string categoryName, string name)
        => GetCategory(categoryName) is ICategory c
        ? c.Groups.FirstOrDefault(g => g.Name == name)
        : default;

    public IProperty? GetProperty(string categoryName, string groupName, string name)
        => GetGroup(categoryName, groupName) is IGroup g
        ? g.Properties.FirstOrDefault(p => p.Name == name)
        : default;
}
