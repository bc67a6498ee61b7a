namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// A group of a category; it holds the displayed properties.
/// </summary>
public interface IGroup
{
    string Description { get; }

    string DisplayName { get; }

    string Name { get; }

    IEnumerable<IProperty> Properties { get; }

    string Tooltip { get; }
}
