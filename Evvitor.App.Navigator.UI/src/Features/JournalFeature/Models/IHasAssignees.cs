namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// People assigned to a journal element; every member may be null when nobody is assigned.
/// </summary>
public interface IHasAssignees
{
    /// <summary>
    ///     The author
    /// </summary>
    public User? Author { get; set; }

    /// <summary>
    ///     List of contributers if any
    /// </summary>
    public IEnumerable<User>? QualityManagers { get; init; }

    /// <summary>
    ///     The responsible
    /// </summary>
    public User? Responsible { get; init; }

    /// <summary>
    ///     List of all authors for thsi element
    /// </summary>
    public IEnumerable<User>? SecondaryAuthors { get; init; }
}
