namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// The property configuration of one element type in one language: categories of groups of
/// properties.
/// </summary>
public interface IViewConfiguration
{
    IEnumerable<ICategory> Categories { get; }

    string? Facet { get; }

    bool IsViewer { get; }

    int Lcid { get; }

    string? Type { get; }
}
