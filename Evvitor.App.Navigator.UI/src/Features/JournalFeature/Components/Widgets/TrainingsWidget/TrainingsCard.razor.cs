/*
 * Code-behind for a card showing one journal training. It uses the training's first aggregated
 * viewer link as the attachment, checks whether that link's URL is a video, and passes the
 * attachment to the parent through OnVideoToggle.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.TrainingsWidget;

[Authorize]
public partial class TrainingsCard
{
    #region Parameters
    
    [Parameter]
    public EventCallback<Link> OnVideoToggle { get; init; }
    
    [Parameter]
    public JournalElement Training { get; init; }
    #endregion

    #region Attributes
    /// <summary>
    /// This is null when Training is null, it has no link list, or the list is empty. Both methods
    /// below read through this property.
    /// </summary>
    private Link Attachment => Training?.AggregatedViewerLinks?.FirstOrDefault();

    private bool IsVideo()
    {
        // Null or blank URLs return false before VideoLinkUtils is reached, so a card without an
        // attachment never counts as a video.
        if (string.IsNullOrWhiteSpace(Attachment?.Url))
            return false;

        return VideoLinkUtils.IsVideoLink(Attachment.Url);
    }

    private async Task ToggleVideo()
    {
        // The attachment goes to the parent even when it is null. The parent decides what to show.
        await OnVideoToggle.InvokeAsync(Attachment);
    }
    #endregion

    #region Services

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    #endregion
}
