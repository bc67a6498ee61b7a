/*
 * Pairs a container and version with their links, and derives the sorted subset of viewer links
 * for display.
 */
#nullable disable

using Evvitor.App.Navigator.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record LinksElement
{
    public Guid ContainerId { get; init; }
    public IEnumerable<Link> Links { get; init; }
    /// <summary>
    /// Keeps only links whose Property equals viewerLinks, ignoring case, and sorts them by title
    /// and then URL. A null Links or a null Property gives no entries rather than an exception.
    /// </summary>
    [JsonIgnore] public IEnumerable<Link> ViewerLinks => Links?.Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false).OrderBy(x => x.Title).ThenBy(x => x.Url) ?? Enumerable.Empty<Link>();
    public Guid VersionId { get; init; }
}
