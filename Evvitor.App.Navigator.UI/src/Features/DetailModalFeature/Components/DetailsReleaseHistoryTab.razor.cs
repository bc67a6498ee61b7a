/*
 * Renders the release history as a single Tab. Its loading state comes from whether the history
 * list is null, and its content wraps ReleaseHistoryComponent, passing on the review date and the
 * list. The wrapper scrolls on its own unless SideBySide is set. The injected services are not
 * used by the code shown here.
 */
using JournalsCommon = Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.Service.Search.Models.Documents;
using Fluxor;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Components;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;

[Authorize]
public class DetailsReleaseHistoryTab : ComponentBase {
    [Parameter] public bool SideBySide { get; init; } = false;
    
    /// <summary>
    /// The default is an empty list, so a parent that omits this parameter gets a loaded but empty
    /// history. Only an explicit null marks the tab as loading.
    /// </summary>
    [Parameter] public List<JournalsCommon.ReleaseHistoryElement>? ReleaseHistoryElements { get; init; } = new();

    [Parameter] public DateTime? ReviewDate { get; init; }

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // The localized title is read again on every render, so it follows the current culture.
        builder.OpenComponent<Tab>(0);
        builder.AddComponentParameter(1, "Title", Localizer["Journal_ReleaseHistory"].Value);
        // A null list is still loading; a loaded history with no entries shows an empty list.
        builder.AddComponentParameter(2, "IsLoading", ReleaseHistoryElements is null);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "data-id", "tab-content-releasehistory");
            // Side-by-side layout leaves scrolling to the outer dialog. Otherwise this pane
            // scrolls on its own, and the negative right margin with matching padding moves the
            // scrollbar into the gutter.
            content.AddAttribute(2, "class", "relative " + (SideBySide ? "" : "overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full -mr-5 pr-5 flex-1"));
            content.OpenComponent<ReleaseHistoryComponent>(3);
            content.AddComponentParameter(4, "ReviewDate", ReviewDate);
            // The fallback creates a new empty list while loading, so ReleaseHistoryComponent
            // never receives null. The loading state is still signalled only through IsLoading.
            content.AddComponentParameter(5, "ReleaseHistoryElements", ReleaseHistoryElements ?? new());
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
