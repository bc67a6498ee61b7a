/*
 * Renders an element's thumbnail card. An ImageIcon shows the cached image URL built by
 * GetFromImageCache from NavigationService's base URI, company short name and tenant id. It also
 * gets the type and BPMN type so it can work without an image. A Tag with the type id and
 * consolidated type name is overlaid at the top left. All values come from the Element parameter
 * through null-conditional properties.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public class DetailsImageComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// The derived properties below use ?. so an explicit null Element gives null to every child
    /// parameter instead of throwing.
    /// </summary>
    [Parameter] public JournalElement Element { get; set; } = new();

    private string BpmnType => Element?.BpmnType;

    /// <summary>
    /// Recomputed on every access, including the NavigationService calls. Each render reads it
    /// once.
    /// </summary>
    private string ThumbnailUrl => Element?.GetFromImageCache(NavigationService.BaseUri, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(), 800);

    private string TypeId => Element?.Type;

    private string TypeName => Element?.ConsolidatedTypeName;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative rounded-lg overflow-hidden col-span-4 lg:col-span-1");

        builder.OpenComponent<ImageIcon>(2);
        builder.AddComponentParameter(3, "HoverText", TypeName);
        builder.AddComponentParameter(4, "ImageUrl", ThumbnailUrl);
        builder.AddComponentParameter(5, "TypeId", TypeId);
        builder.AddComponentParameter(6, "BpmnTypeId", BpmnType);
        builder.AddComponentParameter(7, "ImageCss", "object-cover object-center w-full aspect-video");
        builder.AddComponentParameter(8, "IconCss", "text-4xl");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n    ");

        builder.OpenElement(10, "div");
        // Positioned against the outer div, whose relative class makes it the containing block for
        // this overlay.
        builder.AddAttribute(11, "class", "absolute top-4 left-4");
        builder.OpenComponent<Tag>(12);
        builder.AddComponentParameter(13, "TypeId", TypeId);
        builder.AddComponentParameter(14, "Title", TypeName);
        builder.AddComponentParameter(15, "HoverTitle", TypeName);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
