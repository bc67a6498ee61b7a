using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;

/// <summary>
/// Fluxor action that replaces the release history entries shown in the detail dialog; null while they load.
/// </summary>
public record SetReleaseHistoryElementsAction(IImmutableList<ReleaseHistoryElement>? Elements);
