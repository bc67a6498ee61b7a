namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// A category of a view configuration; it holds groups.
/// </summary>
public interface ICategory
{
    string Description { get; }

    string DisplayName { get; }

    IEnumerable<IGroup> Groups { get; }

    string Name { get; }

    string Tooltip { get; }
}
