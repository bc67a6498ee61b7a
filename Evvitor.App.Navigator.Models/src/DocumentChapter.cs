/*
 * One node of a document's chapter tree: it holds its child chapters, authorship, dates, root path
 * and URL, plus UI flags for visibility and expansion in the journal and table of contents.
 */
using System.Diagnostics;

namespace Evvitor.App.Navigator.Models;

[DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
public class DocumentChapter
{
    public UserRef Author { get; set; } = new();

    public DateTime ChangedOn { get; init; }

    /// <summary>
    /// Starts empty rather than null, so walking child chapters needs no null check unless it is
    /// set to null.
    /// </summary>
    public DocumentChapter[] Chapters { get; set; } = [];

    public ConsolidatedType ConsolidatedType { get; set; }

    public string ConsolidatedTypeName { get; init; }

    public Guid ContainerId { get; init; }

    public string Content { get; init; }

    public string Description { get; init; }

    /// <summary>
    /// Uses VersionId unless it is Guid.Empty, then falls back to ContainerId; with both empty the
    /// result is Guid.Empty.
    /// </summary>
    public Guid ElementId => VersionId != Guid.Empty ? VersionId : ContainerId;

    public bool IsExpandedInJournal { get; set; }

    public bool IsExpandedInTableOfContents { get; set; }

    public bool IsVisible { get; set; }

    public Guid ParentId { get; set; }

    public DateTime? ReleasedOn { get; init; }

    public UserRef Responsible { get; init; } = new();

    public IEnumerable<RootPathElement> RootPath { get; init; } = Enumerable.Empty<RootPathElement>();

    public string Title { get; init; }

    public string Type { get; init; }

    public string TypeName { get; init; }

    public string Url { get; init; }

    public DateTime? ValidFrom { get; init; }

    public Guid VersionId { get; init; }

    /// <summary>
    /// The debugger shows Title with VersionId, not ElementId, so a chapter with only a ContainerId
    /// shows an empty Guid.
    /// </summary>
    private string GetDebuggerDisplay()
    {
        return $"{Title} (Id: {VersionId})";
    }
}
