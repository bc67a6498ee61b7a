/*
 * Shows a journal's table of contents as a chapter tree and keeps expansion state as flags on the
 * shared DocumentChapter objects. ShowChapter finds a chapter by version ID anywhere in the
 * flattened tree, marks it expanded in the journal and asks JavaScript to scroll to it.
 * ToggleTableOfContents flips one component flag and copies it to every chapter's
 * table-of-contents flag.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Utils;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Microsoft.AspNetCore.Authorization;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;

/// <summary>
/// Displays information of a journal.
/// </summary>
[Authorize]
public partial class DocumentTableOfContentsComponent
{
    [Parameter]
    public List<DocumentChapter> Chapters { get; init; } = [];

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    [Parameter]
    public string? Title {
        get;
        init;
    }

    private bool HasChildChapters {
        get {
            // Only checks whether any top-level chapter has direct children.
            return Chapters.Exists(x => x.Chapters.Any());
        }
    }

    [Inject]
    private IJSRuntime JSRuntime {
        get; init;
    } = null!;

    private async Task ShowChapter(string chapterId)
    {
        // VersionIds are matched by their string form. First throws if no chapter matches
        // chapterId.
        var c = ElementUtils.GetFlattenedChapters(Chapters).First(x => x.Chapter.VersionId.ToString() == chapterId).Chapter;
        c.IsExpandedInJournal = true;
        // Calls a JavaScript function named scrollIntoView, passing the version ID string, so the
        // page must define that function.
        await JSRuntime.InvokeVoidAsync("scrollIntoView", c.VersionId.ToString());
    }

    private bool IsTableOfContentsExpanded { get; set; }

    private void ToggleTableOfContents()
    {
        IsTableOfContentsExpanded = !IsTableOfContentsExpanded;
        // Overwrites collapses made per chapter. After toggling open, for example, every chapter
        // at any depth shows expanded.
        foreach (var c in ElementUtils.GetFlattenedChapters(Chapters))
        {
            c.Chapter.IsExpandedInTableOfContents = IsTableOfContentsExpanded;
        }
    }
}
