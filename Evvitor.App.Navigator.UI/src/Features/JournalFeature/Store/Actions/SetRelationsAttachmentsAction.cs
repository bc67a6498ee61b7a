/*
 * Action record whose only payload is a sequence of links elements for relation attachments.
 */
namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;

using System.Collections.Generic;

using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record SetRelationsAttachmentsAction(IEnumerable<LinksElement> LinksElements)
{
}
