/*
 * Fluxor feature state for the journal, holding the chosen graphic view and the attachment links
 * per container version.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store;

[FeatureState(Name = "JournalState")]
public record JournalState
{
    public JournalGraphicKind SelectedGraphicView { get; init; }
    /// <summary>
    /// Starts empty rather than null, so readers can enumerate it before any links arrive.
    /// </summary>
    public ImmutableList<LinksElement> ContentLinks { get; init; } = ImmutableList<LinksElement>.Empty;
}
