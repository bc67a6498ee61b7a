using System;
using System.Collections.Generic;
using System.Linq;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;

/// <summary>
/// A class for the Journal Extensions
/// </summary>
public static class JournalExtensions
{
    /// <summary>
    /// The method provides IIsIdentifiable element containerId/versionId
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public static Guid GetElementId(this IIsIdentifiable element) =>
        element.VersionId != Guid.Empty ? element.VersionId : element.ContainerId;

    /// <summary>
    /// Orders the journal element based on versionId Sorting
    /// <param name="source"></param>
    /// <param name="versionId"></param>
    /// </summary>
    public static IOrderedEnumerable<JournalElement> OrderByContainingElementSorting(
        this IEnumerable<JournalElement> source,
        string versionId) =>
        (source ?? Enumerable.Empty<JournalElement>())
        .OrderBy(
            x => x.ContainingElements
                .FirstOrDefault(c => (c.VersionId?.Equals(versionId, System.StringComparison.InvariantCultureIgnoreCase) ?? false))
                ?.Sorting ?? int.MaxValue);

    /// <summary>
    /// Converts a collection of IHasAllElementInformation to a list of UiElement
    /// <param name="journalElements"></param>
    /// </summary>
    public static List<UiElement> ToUiElement(this IEnumerable<IHasAllElementInformation> journalElements) =>
        journalElements.Select(ToUiElement).ToList();
    /// <summary>
    /// Converts a IHasAllElementInformation to a UiElement
    /// <param name="journalElement"></param>
    /// </summary>
        public static UiElement ToUiElement(this IHasAllElementInformation journalElement) =>
            UiElement.Empty with
            {
                ContainerId = journalElement.ContainerId,
                VersionId = journalElement.VersionId,
                Name = journalElement.Name,
                Description = journalElement.Description,
                Type = journalElement.Type,
                TypeName = journalElement.TypeName,
                ConsolidatedTypeName = journalElement.ConsolidatedTypeName,
                Author = journalElement.Author?.ToUserRef(),
                Responsible = journalElement.Responsible?.ToUserRef(),
                ChangedOn = journalElement?.ChangedOn ?? default,
                ValidFrom = journalElement?.ValidFrom ?? null,
                ReleasedOn = journalElement?.ReleasedOn ?? default,
                Url = journalElement.Url,
                RootPath = journalElement.RootPath?.ToList() ?? UiElement.Empty.RootPath
            };
}
