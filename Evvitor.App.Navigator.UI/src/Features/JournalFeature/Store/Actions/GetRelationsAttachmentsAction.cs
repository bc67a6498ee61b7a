/*
 * Action carrying a set of related elements, where record equality merges entries with the same
 * container and version ids.
 */
namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;

using System.Collections.Generic;

using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record GetRelationsAttachmentsAction(HashSet<IdentifiableElement> Relations)
{
}
