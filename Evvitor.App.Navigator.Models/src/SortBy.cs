namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Defines that ways in which elements can be sorted.
/// </summary>
public enum SortBy
{
    /// <summary>
    /// Relevance is zero and so is the default. Keep the explicit values stable because they may be
    /// serialized.
    /// </summary>
    Relevance = 0,
    ValidFrom = 1,
    ReleasedOn = 2,
    ChangedOn = 3,
    Name = 4,
    ConsolidatedTypeName = 5,
    /// <summary>
    /// The Navigator's names: Default is Relevance, Type the consolidated type name, ReleaseDate
    /// the release date; the members after them have no order string of their own.
    /// </summary>
    Default = Relevance,
    Type = ConsolidatedTypeName,
    ReleaseDate = ReleasedOn,
    Title = 6,
    Text = 7,
    Date = 8,
    VersionDate = 9,
    Publication = 10,
    Elasticsearch = 11,
    DocumentTypeSortOrder = 12
}
