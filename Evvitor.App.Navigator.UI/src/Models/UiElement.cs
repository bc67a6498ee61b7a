/*
 * Holds one element for display: its container and version ids, people, dates, links, keyphrases,
 * root path and version history. Computed members choose the display text and the effective id.
 * The collection properties turn null constructor arguments into empty collections.
 */
using System;
using System.Collections.Generic;
using Evvitor.App.Navigator.Models;
using Evvitor.Service.Search.Client;

namespace Evvitor.App.Navigator.UI.Models;

public record UiElement(Guid ContainerId,
    Guid VersionId,
    string Id,
    string UniqueId,
    string Name,
    string UserFirstName,
    string UserLastName,
    string UserEmail,
    string Highlight,
    string Description,
    string Area,
    string Facet,
    string Version,
    string State,
    string StateName,
    string Type,
    string TypeName,
    string StereotypeName,
    string ConsolidatedTypeName,
    UserRef Author,
    UserRef Responsible,
    DateTime CreatedOn,
    DateTime ChangedOn,
    DateTime? ValidFrom,
    DateTime? ValidUntil,
    DateTime? ReleasedOn,
    string Url,
    string ImageUrl,
    Attachment[] ViewerLinks,
    string[] Keyphrases,
    List<RootPathElement> RootPath,
    string[] TypeOfChange,
    List<UiElement> VersionHistory,
    string BpmnType,
    bool CompressedEditorSvgExists,
    string SurrogateKey) : INavigationElement, Evvitor.Base.Components.Lists.IVersionHistoryEntry
{
    /// <summary>
    /// Both ids are Guid.Empty, so ElementId is Guid.Empty too. The collections still come out
    /// empty rather than null.
    /// </summary>
    public static UiElement Empty { get; } = new UiElement(Guid.Empty, Guid.Empty, null, null, null, null, null, null, null, null, null, null,
        null, null, null, null, null, null, null, null, null, DateTime.MinValue, DateTime.MinValue, null, null, null, null, null, null, null, null, null, null, null, false, null);

    /// <summary>
    /// Highlight is used only when it has non-whitespace text, so a Highlight of "  " falls back to
    /// Description.
    /// </summary>
    public string DetailInfo => !string.IsNullOrWhiteSpace(Highlight) ? Highlight : Description;

    /// <summary>
    /// The version id wins. ContainerId is used only when VersionId is Guid.Empty.
    /// </summary>
    public Guid ElementId => VersionId == Guid.Empty ? ContainerId : VersionId;

    /// <summary>
    /// Null coalescing runs only at construction, so a with-expression that assigns null keeps the
    /// null.
    /// </summary>
    public string[] Keyphrases { get; init; } = Keyphrases ?? [];

    public List<RootPathElement> RootPath { get; init; } = RootPath ?? [];

    public string[] TypeOfChange { get; init; } = TypeOfChange ?? [];

    public List<UiElement> VersionHistory { get; init; } = VersionHistory ?? [];

    public Attachment[] ViewerLinks { get; init; } = ViewerLinks ?? [];
}
