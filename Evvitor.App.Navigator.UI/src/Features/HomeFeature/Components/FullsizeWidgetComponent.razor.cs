/*
 * Renders a home-page widget with a short label, a title, collapsible text, a navigate button and
 * either an image or an inline SVG graphic. The content comes from one of two sources: a
 * configured static element, or an element fetched by search when the configuration is tied to an
 * object. ProcessConfigurations runs once at initialization and again through the callback passed
 * to SubscribeToConfigurationChange. Each run clears SvgMarkup, looks up the element, optionally
 * fetches and resizes its editor graphic, then requests a re-render. ImageUrl, Text, the title and
 * NavigateToLink all branch on IsRelatedToObject: they read the fetched Element in one case and
 * the culture-specific values of Configuration.Element in the other.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;
using System.Text.RegularExpressions;
using System.Xml;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[WidgetEditor(typeof(FullSizeWidgetEditorComponent), "Widget_FullSizeWidgetEditorComponent_EditorTitle", OperationMode.Startpage)]
[Authorize]
public class FullsizeWidgetComponent : WidgetComponentBase<FullSizeWidgetConfiguration>
{
    /// <summary>
    /// Passed to CollapsibleText as LinesToDisplay.
    /// </summary>
    private const int MAX_TEXT_LINES = 5;

    /// <summary>
    /// Set by ProcessConfigurations from the first search hit. It stays null until that search
    /// completes, or when the search finds nothing, and it is read only in object mode.
    /// </summary>
    private UiElement Element { get; set; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private IState<GlobalState> GlobalState { get; init; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private ISearchClient SearchClient { get; init; }
    [Inject] private ISearchApi SearchApi { get; init; }

    /// <summary>
    /// In object mode the URL comes from the element's image cache, keyed by base URI, company
    /// short name and tenant id. Otherwise it is the culture-specific image URL; either path yields
    /// null when its element is missing.
    /// </summary>
    private string ImageUrl
    {
        get
        {
            if (Configuration.IsRelatedToObject)
            {
                return Element?.GetFromImageCache(NavigationService.BaseUri, NavigationService.GetCompanyShortName(),
                    NavigationService.GetTenantId());
            }

            return Configuration.Element?.ImageUrls.GetByCurrentCultureOrDefault();
        }
    }

    /// <summary>
    /// A null or empty URL falls back to the bundled world image, so the img always has a source.
    /// </summary>
    private string ImgSrc => !string.IsNullOrEmpty(ImageUrl)
        ? ImageUrl
        : "/assets/images/world.jpg";

    /// <summary>
    /// Reset to empty at the start of each processing run; any non-blank value makes the Svg
    /// component replace the img.
    /// </summary>
    private string SvgMarkup { get; set; }

    private string? Text
    {
        get
        {
            if (Configuration.IsRelatedToObject)
            {
                return Element?.Description;
            }

            return Configuration.Element?.Texts.GetByCurrentCultureOrDefault();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // Registers re-processing for later configuration changes, then loads immediately so the
        // element is available early.
        SubscribeToConfigurationChange(async () => await ProcessConfigurations());
        await ProcessConfigurations();

        await base.OnInitializedAsync();
    }


    /// <summary>
    /// A null configuration counts as disabled, which makes BuildRenderTree emit nothing.
    /// </summary>
    private bool CheckIsEnabled()
    {
        return Configuration?.IsEnabled ?? false;
    }

    private async Task NavigateToLink()
    {
        // In object mode a click before the search completes does nothing, because Element is
        // still null. In static mode only a non-blank culture URL navigates.
        if (Configuration.IsRelatedToObject)
        {
            if (Element != null)
            {
                await NavigationService.NavigateToElement(Element);
            }
        }
        else if (!string.IsNullOrWhiteSpace(Configuration.Element?.TargetUrls.GetByCurrentCultureOrDefault()))
        {
            await NavigationService.NavigateToLink(Configuration.Element.TargetUrls.GetByCurrentCultureOrDefault());
        }
    }

    /// <summary>
    /// Fetches the element's editor graphic as serialized XML and adds a viewBox built from its
    /// original size. It then pins the size to 750px by 500px so the content scales to that box.
    /// Example: width "300px" and height "200px" are stripped of every non-digit, giving viewBox "0
    /// 0 300 200".
    /// </summary>
    private async Task<string?> PrepareSvgMarkup(UiElement element)
    {
        var graphicResponse = await SearchApi.GetEditorGraphicAsync(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.TenantId, element.SurrogateKey);

        var serializedGraphic = graphicResponse.Content;

        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(serializedGraphic);
        var rootElement = xmlDoc.DocumentElement;

        var width = Regex.Replace(rootElement.GetAttribute("width"), "[^0-9]", "");
        var height = Regex.Replace(rootElement.GetAttribute("height"), "[^0-9]", "");

        var viewBox = xmlDoc.CreateAttribute("viewBox");
        viewBox.Value = $"0 0 {width} {height}";

        // The viewBox keeps the original coordinate system; without it, changing width and height
        // would not rescale the drawing.
        rootElement.Attributes.Append(viewBox);
        rootElement.SetAttribute("width", "750px");
        rootElement.SetAttribute("height", "500px");

        return xmlDoc.OuterXml;
    }

    private async Task ProcessConfigurations()
    {
        SvgMarkup = string.Empty;
        if (Configuration != null && Configuration.IsRelatedToObject)
        {
            // Doubling single quotes escapes them inside the quoted filter literals, so a'b
            // becomes a''b.
            var containerId = $"{Configuration.ContainerId}".Replace("'", "''");
            // The filter matches either the version with that id or the current version within
            // that container. IsCurrentVersion is set to null while the filter itself carries the
            // current-version condition.
            var searchOptions = new DetailElementSearchOptions(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.TenantId)
            {
                Filter = $"((VersionId eq \'{containerId}\') or (ContainerId eq \'{containerId}\' and IsCurrentVersion eq true))",
                IsCurrentVersion = null,
            };

            var searchResponse = await SearchClient.GetSearchResultAsync<UiElement>(searchOptions);
            // Only the first hit is used; an empty result leaves the element null.
            Element = searchResponse.Content.Values.FirstOrDefault()?.Document;

            // Markup is prepared only when the element reports a compressed editor SVG and the
            // configuration asks for the Graphic image type; otherwise the img path renders.
            if (Element?.CompressedEditorSvgExists == true && Configuration.ImageType == ImageType.Graphic)
            {
                SvgMarkup = await PrepareSvgMarkup(Element);
            }
        }

        // InvokeAsync routes the re-render through the component's dispatcher, because this method
        // also runs from the change callback.
        await InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!CheckIsEnabled())
        {
            return;
        }

        var title = Configuration.IsRelatedToObject
            ? Element?.Name
            : Configuration.Element?.Titles.GetByCurrentCultureOrDefault();

        // Sequence numbers are fixed literals, and the conditional branches use distinct ranges
        // (15–17, 32–33, 34–36) so the diff can tell them apart. New nodes need new unique
        // numbers.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-white py-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex flex-col justify-between space-y-8 md:flex-row md:space-y-0 md:space-x-8 md:items-center");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "py-3 md:w-1/2");

        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "font-semibold uppercase tracking-wide text-sm text-blue-600");
        // The short title always comes from Configuration.Element, even in object mode.
        builder.AddContent(10, Configuration.Element?.ShortTitles.GetByCurrentCultureOrDefault());
        builder.CloseElement();

        builder.OpenElement(11, "h2");
        builder.AddAttribute(12, "class", "text-4xl max-w-lg mt-2 font-bold leading-none mb-4");
        builder.AddContent(13, title);
        builder.CloseElement();

        builder.OpenElement(14, "div");
        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenComponent<CollapsibleText>(15);
            builder.AddComponentParameter(16, "Text", Text);
            builder.AddComponentParameter(17, "LinesToDisplay", MAX_TEXT_LINES);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "mt-8 flex flex-col space-y-1 md:flex-row md:space-y-0 md:space-x-1");
        builder.OpenElement(20, "button");
        builder.AddAttribute(21, "data-id", "full-size-button");
        // The button and the image anchor share NavigateToLink, so both lead to the same target.
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToLink));
        builder.AddAttribute(23, "class", "btn btn--blue");
        builder.AddContent(24, Localizer["Home_Navigate"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "md:w-2/2");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "mx-auto w-full flex cursor-pointer ");
        builder.OpenElement(29, "a");
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToLink));
        builder.AddAttribute(31, "data-id", "full-size-image");
        // A whitespace-only value counts as no SVG and falls back to ImgSrc.
        if (!string.IsNullOrWhiteSpace(SvgMarkup))
        {
            builder.OpenComponent<Svg>(32);
            builder.AddComponentParameter(33, "SvgMarkup", SvgMarkup);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(34, "img");
            builder.AddAttribute(35, "class", "h-96 w-full h-auto object-cover rounded-lg");
            builder.AddAttribute(36, "src", ImgSrc);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
