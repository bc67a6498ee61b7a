/*
 * Renders an element's text details below its image. DetailsImageComponent is always rendered
 * first. A description block follows when either Description or HtmlDescription is non-blank, and
 * a labelled Purpose block follows when Purpose is non-blank. Both blocks go through
 * CollapsibleText limited to the same line count. The description text prefers HtmlDescription and
 * has its image-cache URLs rewritten through ElementUtils using values from NavigationService.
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

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public class DetailsDescriptionComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    [Parameter] public bool ExpandDescription { get; init; }
    [Parameter] public EventCallback OnToggleExpandDescription { get; init; }
    /// <summary>
    /// SelectedElement defaults to a new element. Reads still use ?. so an explicitly passed null
    /// renders only the image component.
    /// </summary>
    [Parameter] public JournalElement SelectedElement { get; init; } = new();

    /// <summary>
    /// Shared by the description and the purpose blocks, so changing it affects both.
    /// </summary>
    private const int DISPLAYABLE_DESCRIPTION_LINES = 6;

    /// <summary>
    /// A non-null HtmlDescription wins over Description, even when it is blank.
    /// </summary>
    private string Description => (SelectedElement?.HtmlDescription) ?? SelectedElement?.Description;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DetailsImageComponent>(0);
        builder.AddComponentParameter(1, "Element", SelectedElement);
        builder.CloseComponent();

        // The guard checks both the plain Description and HtmlDescription, so an element with only
        // an HTML description still renders the description block.
        if (!string.IsNullOrWhiteSpace(SelectedElement?.Description) || !string.IsNullOrWhiteSpace(SelectedElement?.HtmlDescription))
        {
            var description = Description;
            // The rewrite uses the same navigation values as the thumbnail URL in
            // DetailsImageComponent. Here, though, GetTenantId is called with false.
            var text = description is null
                ? null
                : ElementUtils.ReplaceImageCacheUrls(description, NavigationService.BaseUri, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false), 0, 0);

            builder.OpenComponent<CollapsibleText>(2);
            builder.AddComponentParameter(3, "Text", text);
            builder.AddComponentParameter(4, "LinesToDisplay", DISPLAYABLE_DESCRIPTION_LINES);
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(SelectedElement?.Purpose))
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class");
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "class", "text-trueGray-400 font-medium text-sm");
            builder.AddContent(9, (string)Localizer["Overview_Purpose"]);
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n        ");

            builder.OpenComponent<CollapsibleText>(11);
            // Purpose is passed as-is, without the image-cache URL rewrite that the description
            // gets.
            builder.AddComponentParameter(12, "Text", SelectedElement?.Purpose);
            builder.AddComponentParameter(13, "LinesToDisplay", DISPLAYABLE_DESCRIPTION_LINES);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
