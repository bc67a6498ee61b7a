using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;

[Authorize]
public partial class DocumentScopePurposeComponent
{
    /// <summary>
    /// Gets or sets the purpose.
    /// </summary>
    [Parameter]
    public string? Purpose { get; set; }

    /// <summary>
    /// Gets or sets the scope.
    /// </summary>
    [Parameter]
    public string? Scope { get; set; }
}
