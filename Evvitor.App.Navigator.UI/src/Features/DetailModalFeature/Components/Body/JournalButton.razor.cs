/*
 * Renders a button that navigates to the given element and is disabled when the navigation service
 * reports that the element's type cannot go to the journal.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;

public partial class JournalButton
{
    [Parameter, EditorRequired]
    public IFullDetailElement Element { get; init; }

    /// <summary>
    /// A null Element passes a null type to CanNavigateToJournal.
    /// </summary>
    private bool IsDisabled => !NavigationService.CanNavigateToJournal(this.Element?.Type);

    private async Task OnClick()
    {
        await NavigationService.NavigateToElement(this.Element);
    }
}
