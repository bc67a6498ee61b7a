/*
 * Declares a journal relation record that adds nothing to the members of RelationBase.
 */
#nullable disable

using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record JournalElementRelation : RelationBase;
