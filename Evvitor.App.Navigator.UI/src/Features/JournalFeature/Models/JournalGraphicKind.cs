/*
 * Graphic kinds that a journal can show. Several kinds carry feature flags that are off by
 * default, and None marks that no graphic has been chosen yet.
 */
using Evvitor.App.Navigator.UI.Shared;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public enum JournalGraphicKind
{
    /// <summary>
    /// Process is the zero member, so a default-initialised value is Process, not None.
    /// </summary>
    Process,
    /// <summary>
    /// Each flag names the feature that gates the kind below it. DefaultState false means the kind
    /// is off unless the flag is enabled.
    /// </summary>
    [FeatureFlag("enable-mockup-view-orchestration", DefaultState = false)]
    Orchestration,
    [FeatureFlag("navigator-process-journey-view", DefaultState = false)]
    ProcessJourney,
    [FeatureFlag("enable-eon-mockup-views", DefaultState = false)]
    ProcessJourney2,
    [FeatureFlag("enable-ixvivan-mockup-views", DefaultState = false)]
    ProcessJourney3,
    [FeatureFlag("enable-mockup-views", DefaultState = false)]
    ProcessJourneyMock,
    EditorGraphic,
    /// <summary>
    /// No graphic chosen yet.
    /// </summary>
    None
}
