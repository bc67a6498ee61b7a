/*
 * Renders a plain list of journey relations, one divided row each, with the relation's name and
 * its viewer links shown as an attachment list. Clicking an attachment passes its URL back to this
 * component, which opens it as an external page through the navigation service. With an empty Data
 * list only the outer container is rendered.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Evvitor.Base.Components;
using Evvitor.Base.Components.Lists;
using Fluxor;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Extensions;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;

[Authorize]
public class BasicGridCardComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public ImmutableList<ProcessJourneyRelation> Data { get; init; } = ImmutableList<ProcessJourneyRelation>.Empty;

    /// <summary>
    /// Blank or whitespace URLs are ignored, so an attachment without a target does nothing when
    /// clicked.
    /// </summary>
    private async Task OnNavigateToUrl(string url)
    {
        if (!string.IsNullOrWhiteSpace(url))
        {
            await NavigationService.NavigateToExternal(url, true);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm");
        // Every row reuses the same sequence numbers and carries no key, so on re-render Blazor
        // matches rows by their position in Data.
        foreach (var relation in Data)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "py-1 flex items-center justify-between hover:text-trueGray-800");
            builder.OpenElement(4, "span");
            builder.AddContent(5, relation.Name);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\r\n            ");
            builder.OpenComponent<AttachmentList>(7);
            // Attachments are built from the relation's ViewerLinks through the shared extension.
            // The callback is tied to this component, so Blazor re-renders it after the click is
            // handled.
            builder.AddComponentParameter(8, "Attachments", AttachmentExtensions.ListAttachments(relation.ViewerLinks));
            builder.AddComponentParameter(9, "OnClickItem", EventCallback.Factory.Create<string>(this, OnNavigateToUrl));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
