namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// A view configuration with lookups of its categories, groups and properties by name.
/// </summary>
public interface IViewConfigurationWithAccessMethods : IViewConfiguration
{
    IEnumerable<IProperty> FindProperties(string name);

    ICategory? GetCategory(string name);

    IGroup? GetGroup(string categoryName, string name);

    IProperty? GetProperty(string categoryName, string groupName, string name);
}
