/*
 * Maps a DocumentChapter to a UiElement by copying its fields onto UiElement.Empty with a record
 * `with` expression.
 */
using System;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using System.Linq;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal.Extensions;

public static class DocumentChapterExtensions
{
    public static UiElement ToUiElement(this DocumentChapter chapter)
    {
        // Properties not listed keep UiElement.Empty's values, and Title becomes Name. RootPath is
        // copied into a new list by ToList, so changing the element's list leaves the chapter's
        // sequence unchanged.
        return UiElement.Empty with {
            Author = chapter.Author,
            ChangedOn = chapter.ChangedOn,
            ConsolidatedTypeName = chapter.ConsolidatedTypeName,
            ContainerId = chapter.ContainerId,
            Description = chapter.Description,
            Name = chapter.Title,
            ReleasedOn = chapter.ReleasedOn,
            Responsible = chapter.Responsible,
            RootPath = chapter.RootPath.ToList(),
            Type = chapter.Type,
            TypeName = chapter.TypeName,
            Url = chapter.Url,
            ValidFrom = chapter.ValidFrom,
            VersionId = chapter.VersionId
        };
    }
}
