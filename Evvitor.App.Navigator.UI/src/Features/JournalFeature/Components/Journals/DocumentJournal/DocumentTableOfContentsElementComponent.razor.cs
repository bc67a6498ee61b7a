/*
 * Lists chapters in the table of contents and lets the user expand or collapse each one
 * separately. OnSelectChapter sends a string back to the parent.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Markdig.Helpers;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Microsoft.Extensions.Localization;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;

[Authorize]
public partial class DocumentTableOfContentsElementComponent
{
    [Parameter]
    public IEnumerable<DocumentChapter> Chapters { get; init; } = [];

    [Parameter]
    public EventCallback<string> OnSelectChapter { get; init; }
    private void ToggleIsCollapsed(DocumentChapter chapter)
    {
        // This changes the shared chapter object, so the state outlasts re-renders and is
        // overwritten by the parent's toggle-all.
        chapter.IsExpandedInTableOfContents = !chapter.IsExpandedInTableOfContents;
    }
}
