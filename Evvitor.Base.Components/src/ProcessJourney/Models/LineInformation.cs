/*
 * One rendered line: a related element's version id and the property that linked it.
 */
using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Base.Components.ProcessJourney.Models;

public record LineInformation(Guid VersionId, IProperty OriginProperty);
