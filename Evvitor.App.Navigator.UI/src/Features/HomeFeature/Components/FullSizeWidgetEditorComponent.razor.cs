/*
 * Provides the editing dialog for a full-size widget. The user either types a per-language short
 * title, title, description and link and uploads an image, or relates the widget to a searched
 * element whose name, description and journal link fill those fields. Every edit replaces
 * EditedConfiguration, and usually its Element, with a new record through a with-expression, keyed
 * by the current LCID in immutable per-language dictionaries. Picked images stay as data URLs
 * until Save, which uploads queued files, deletes replaced stored images, and then decides what to
 * hand to the base Save. Cancel drops both pending queues, and BuildRenderTree draws the form from
 * whatever state the handlers left.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Refit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;
using EvvitorSearchOptions = Evvitor.Service.Search.Models.Search.EvvitorSearchOptions;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

/// <summary>
/// Image changes are kept in two private queues and only reach storage through Save, so the dialog
/// must end with either Save or Cancel for them to be applied or dropped.
/// </summary>
[Authorize]
public class FullSizeWidgetEditorComponent : WidgetEditDialogBase<FullSizeWidgetConfiguration>
{
    /// <summary>
    /// Number of hits requested per search. When the server reports more, such as 12, only 7 rows
    /// are listed and the render adds a note built from 7 and 12.
    /// </summary>
    private const int MAX_SEARCH_SIZE = 7;

    #region Injected Dependencies

    /// <summary>
    /// Supplies the company id, tenant id and current culture used by every search and image-cache
    /// lookup here.
    /// </summary>
    [Inject] private IState<GlobalState> GlobalState { get; init; }

    /// <summary>
    /// Used only to fetch an element's editor graphic in PrepareSvgMarkup.
    /// </summary>
    [Inject] private ISearchApi SearchApi { get; init; }

    /// <summary>
    /// Runs both the free-text element search and the lookup of the related element by its
    /// container id.
    /// </summary>
    [Inject] private ISearchClient SearchClient { get; init; }

    /// <summary>
    /// Uploads and deletes widget images and deletes the whole configuration when Save finds no
    /// element.
    /// </summary>
    [Inject] private IWidgetsApi WidgetApi { get; init; }
    
    [Inject] private IDateService DateService { get; set; } = null!;
    
    /// <summary>
    /// Its BaseUri prefixes the journal link built in SelectElement and is passed to the element
    /// image-cache lookup.
    /// </summary>
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    
    [Inject] private IDispatcher Dispatcher { get; set; }

    #endregion

    /// <summary>
    /// Holds the file names of stored images that were replaced or deleted while editing. Save
    /// deletes them, and Cancel forgets them without touching storage.
    /// </summary>
    private readonly List<string> _filesToRemove = [];
    /// <summary>
    /// Each entry pairs the picked browser file with a copy of the element whose ImageUrls holds
    /// exactly one entry, the language and its data URL at pick time. Save relies on that single
    /// entry.
    /// </summary>
    private readonly List<(ImageButtonElement, IBrowserFile)> _filesToAdd = [];

    /// <summary>
    /// Rows of the current search, rebuilt by ExecuteSearch and emptied by ClearSearch. The render
    /// lists them only while the widget is related to an object.
    /// </summary>
    private List<ElementItem> SuggestedResults { get; } = [];

    /// <summary>
    /// Falls back to the default language's image when the current language has none or only
    /// whitespace, so a language without its own image previews the default one. The short title,
    /// text, title and URL properties below use the same fallback.
    /// </summary>
    private string ImageUrl =>
        string.IsNullOrWhiteSpace(EditedConfiguration?.Element?.ImageUrls?.GetByCultureOrDefault(LCID)) ?
            EditedConfiguration?.Element?.ImageUrls?.GetByCultureOrDefault(DefaultLCID) :
            EditedConfiguration?.Element?.ImageUrls?.GetByCultureOrDefault(LCID);

    /// <summary>
    /// Bound to the search box and sent as the search text.
    /// </summary>
    private string SearchTerm { get; set; }

    private string ShortTitle =>
        string.IsNullOrWhiteSpace(EditedConfiguration?.Element?.ShortTitles?.GetByCultureOrDefault(LCID)) ?
            EditedConfiguration?.Element?.ShortTitles?.GetByCultureOrDefault(DefaultLCID) :
            EditedConfiguration?.Element?.ShortTitles?.GetByCultureOrDefault(LCID);

    /// <summary>
    /// Last element chosen from the search or loaded by LoadElement, and null before that.
    /// ShowImage reads it with a null check before asking it for a cached image.
    /// </summary>
    private UiElement SelectedElement { get; set; }

    /// <summary>
    /// Resized SVG markup of the selected element, or empty when the element has no compressed
    /// editor graphic.
    /// </summary>
    private string SvgMarkup { get; set; }

    private string Text =>
        string.IsNullOrWhiteSpace(EditedConfiguration?.Element?.Texts?.GetByCultureOrDefault(LCID)) ?
            EditedConfiguration?.Element?.Texts?.GetByCultureOrDefault(DefaultLCID) :
            EditedConfiguration?.Element?.Texts?.GetByCultureOrDefault(LCID);

    private string Title =>
        string.IsNullOrWhiteSpace(EditedConfiguration?.Element?.Titles?.GetByCultureOrDefault(LCID)) ?
            EditedConfiguration?.Element?.Titles?.GetByCultureOrDefault(DefaultLCID) :
            EditedConfiguration?.Element?.Titles?.GetByCultureOrDefault(LCID);

    /// <summary>
    /// Total hit count reported by the server, which can exceed the rows kept in SuggestedResults.
    /// It is compared with MAX_SEARCH_SIZE to show the truncation note.
    /// </summary>
    private long TotalRecords { get; set; }

    private string Url =>
        string.IsNullOrWhiteSpace(EditedConfiguration?.Element?.TargetUrls?.GetByCultureOrDefault(LCID)) ?
            EditedConfiguration?.Element?.TargetUrls?.GetByCultureOrDefault(DefaultLCID) :
            EditedConfiguration?.Element?.TargetUrls?.GetByCultureOrDefault(LCID);

    #region Overrides

    /// <summary>
    /// Clears only the two pending image queues. No API call is made, so nothing is uploaded or
    /// deleted.
    /// </summary>
    public override Task Cancel()
    {
        _filesToRemove.Clear();
        _filesToAdd.Clear();

        return Task.CompletedTask;
    }

    /// <summary>
    /// The order of steps matters. Uploads run first so the stored URLs replace the data URLs in
    /// Element, then queued deletions run with the caller's mode, and only then is the
    /// configuration shaped for the base Save.
    /// </summary>
    public override async Task<FullSizeWidgetConfiguration> Save(OperationMode mode)
    {
        // Each entry holds only the picked language and its data URL; a pick that was deleted or
        // replaced since is skipped, and UploadImage sets the new image URL on the current element.
        foreach ((ImageButtonElement buttonElement, IBrowserFile file) in _filesToAdd)
        {
            // Single throws unless the snapshot holds exactly one entry, and ChangeImage always
            // records exactly one.
            KeyValuePair<int, string> picked = buttonElement.ImageUrls.Single();
            // If the user picks two files for one language, the first entry's data URL no longer
            // matches the current value and is skipped, so only the second file is uploaded. A
            // missing Element gives null here, which skips every entry.
            if (EditedConfiguration.Element?.ImageUrls?.GetByCultureOrDefault(picked.Key) != picked.Value)
            {
                continue;
            }

            await UploadImage(buttonElement, file);
        }

        // Each name is the last path segment taken from a stored URL in SetImageToBeRemoved.
        foreach (string fileName in _filesToRemove)
        {
            await WidgetApi.DeleteWidgetImage(
                ApplicationContext.Company.Id,
                ApplicationContext.Storage.Id,
                ViewId,
                nameof(FullSizeWidgetConfiguration),
                fileName,
                mode);
        }

        // With no element left, the stored configuration is deleted and null is passed on to the
        // base Save.
        if (EditedConfiguration.Element == null)
        {
            await WidgetApi.DeleteWidgetConfiguration(
                ApplicationContext.Company.Id,
                ApplicationContext.Storage.Id,
                ViewId,
                EditedConfiguration.GetType().Name,
                mode);

            EditedConfiguration = null;
        }
        else if (EditedConfiguration.IsRelatedToObject)
        {
            var element = EditedConfiguration.Element with
            {
                ImageUrls = ImmutableDictionary<int, string>.Empty,
                TargetUrls = ImmutableDictionary<int, string>.Empty,
                Titles = ImmutableDictionary<int, string>.Empty,
                Texts = ImmutableDictionary<int, string>.Empty,
            };

            EditedConfiguration = EditedConfiguration with
            {
                Element = element
            };
        }

        return await base.Save(mode);
    }

    /// <summary>
    /// Calls base.UpdateLcid first, then for a related widget with a container asks LoadElement for
    /// the element in the new language. SelectElement then writes its fields under LCID.
    /// </summary>
    public override void UpdateLcid(int newLcid)
    {
        base.UpdateLcid(newLcid);
        
        if (EditedConfiguration.IsRelatedToObject && EditedConfiguration.ContainerId != Guid.Empty)
        {
            LoadElement(newLcid);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Ensures Element is never null for the handlers and render below. A configuration without an
    /// element gets an empty one and starts disabled.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (EditedConfiguration.Element == null)
        {
            EditedConfiguration.Element = new ImageButtonElement();

            EditedConfiguration = EditedConfiguration with
            {
                IsEnabled = false
            };
        }

        // A saved related widget carries only its ContainerId, so its texts, link and preview are
        // fetched again in the current culture before the first render.
        if (EditedConfiguration.IsRelatedToObject && EditedConfiguration.ContainerId != Guid.Empty)
        {
            await LoadElement(GlobalState.Value.CurrentCulture.LCID);
        }

        await base.OnInitializedAsync();
    }

    #endregion

    /// <summary>
    /// Reads the whole file into memory and wraps it as a data URL. For example, a file of type
    /// image/png becomes "data:image/png;base64," followed by its bytes in Base64. The stream is
    /// opened with a 512000-byte limit.
    /// </summary>
    private async Task<string> ConvertImageToBase64(IBrowserFile file)
    {
        using MemoryStream ms = new();
        await file.OpenReadStream(512000).CopyToAsync(ms);
        string base64 = Convert.ToBase64String(ms.ToArray());

        return $"data:{file.ContentType};base64,{base64}";
    }

    /// <summary>
    /// Turns a newly picked file into an in-memory preview for the current language and queues it
    /// for upload at Save.
    /// </summary>
    private async Task ChangeImage(IBrowserFile file)
    {
        string imageSrc = await ConvertImageToBase64(file);
        // Must run before the ImageUrls update. It reads the language's current URL, and after
        // SetItem it would see the new data URL and queue nothing.
        SetImageToBeRemoved();

        ImageButtonElement element = string.IsNullOrWhiteSpace(imageSrc)
            ? EditedConfiguration.Element with { ImageUrls = EditedConfiguration.Element.ImageUrls.Remove(LCID) }
            : EditedConfiguration.Element with { ImageUrls = EditedConfiguration.Element.ImageUrls.SetItem(LCID, imageSrc) };

        // Setting ImageType to Image makes the render show the img preview rather than the SVG.
        EditedConfiguration = EditedConfiguration with
        {
            Element = element,
            ImageType = ImageType.Image
        };

        // Recorded with only this language's data URL, so Save knows which language the upload
        // belongs to.
        _filesToAdd.Add((EditedConfiguration.Element with { ImageUrls = ImmutableDictionary<int, string>.Empty.SetItem(LCID, imageSrc) }, file));

        StateHasChanged();
    }

    /// <summary>
    /// The radio value is the enum name written by the render, so Enum.Parse maps "Image" or "Svg"
    /// back to the value.
    /// </summary>
    private void ChangeImageType(ChangeEventArgs args)
    {
        var config = EditedConfiguration with
        {
            ImageType = Enum.Parse<ImageType>(args.Value.ToString())
        };

        EditedConfiguration = EditedConfiguration with
        {
            ImageType = config.ImageType
        };

        StateHasChanged();
    }

    /// <summary>
    /// Resets the search box, the result rows and the count together, so the truncation note and
    /// the list disappear at once.
    /// </summary>
    private void ClearSearch()
    {
        SearchTerm = string.Empty;
        SuggestedResults.Clear();
        TotalRecords = 0;
    }

    /// <summary>
    /// Queues the current language's stored image for deletion at Save. Data URLs are ignored
    /// because they were never uploaded.
    /// </summary>
    private void SetImageToBeRemoved()
    {
        string imageUrl = EditedConfiguration.Element.ImageUrls.GetByCultureOrDefault(LCID);

        if (!string.IsNullOrWhiteSpace(imageUrl) && !imageUrl.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            // The Uri constructor requires an absolute URL. A URL whose path ends in
            // /images/abc.png yields abc.png, and any query string is dropped because only
            // LocalPath is used.
            var uri = new Uri(imageUrl);
            string fileName = Path.GetFileName(uri.LocalPath);
            
            _filesToRemove.Add(fileName);
        }
    }

    /// <summary>
    /// Removes only the current language's image, so other languages keep theirs. A queued upload
    /// for this language is then skipped by Save because its data URL no longer matches.
    /// </summary>
    private void DeleteImage()
    {
        SetImageToBeRemoved();

        EditedConfiguration = EditedConfiguration with
        {
            Element = EditedConfiguration.Element with { ImageUrls = EditedConfiguration.Element.ImageUrls.Remove(LCID) }
        };
    }

    private void EnableToggle(bool isEnabled)
    {
        EditedConfiguration = EditedConfiguration with
        {
            IsEnabled = isEnabled
        };
    }

    /// <summary>
    /// Runs one search over the Name and Description fields for the current company and tenant,
    /// capped at MAX_SEARCH_SIZE. IsCurrentVersion is left null.
    /// </summary>
    private async Task ExecuteSearch()
    {
        TotalRecords = 0;
        
        var searchOption = new EvvitorSearchOptions()
        {
            CompanyId = GlobalState.Value.CurrentCompany.Id,
            Tenant = GlobalState.Value.TenantId,
            SearchText = SearchTerm,
            SearchFields = "Name, Description",
            Size = MAX_SEARCH_SIZE,
            IsCurrentVersion = null
        };

        // The result is awaited before SuggestedResults is touched, so the old rows stay visible
        // until the new ones arrive.
        var searchResult = await SearchClient.GetSearchResultAsync<ElementResult>(searchOption);

        TotalRecords = searchResult.Content.TotalCount.Value;

        SuggestedResults.Clear();
        // Each row gets its position in the result, 0 to 6, as its item index.
        SuggestedResults.AddRange(searchResult.Content.Values
            .Select((x, i) => new ElementItem(i, x.Document.ToUiElement())));
    }

    /// <summary>
    /// Resolves ContainerId to one element in the given language. The filter matches either the
    /// version whose id equals ContainerId or the current version of the container with that id.
    /// </summary>
    private async Task LoadElement(int lcid)
    {
        var searchOptions = new DetailElementSearchOptions(
            GlobalState.Value.CurrentCompany.Id,
            GlobalState.Value.TenantId
        )
        {
            Lcid = lcid,
            Filter = $"((VersionId eq '{EditedConfiguration.ContainerId}') or (ContainerId eq '{EditedConfiguration.ContainerId}' and IsCurrentVersion eq true))",
            IsCurrentVersion = null
        };

        var element = await SearchClient.GetSearchResultAsync<UiElement>(searchOptions);

        // When nothing matches, the configuration and preview are left unchanged.
        if (!element.Content.Values.Any())
        {
            return;
        }

        // Passes the saved ImageType so a widget stored with the SVG choice reopens with it,
        // instead of SelectElement's default of Image.
        await SelectElement(element.Content.Values[0].Document, EditedConfiguration.ImageType);
    }

    /// <summary>
    /// Fetches the element's editor graphic by SurrogateKey and rescales it to a 100 by 100 pixel
    /// box. The original width and height become the viewBox so the drawing scales instead of being
    /// cropped.
    /// </summary>
    private async Task<string> PrepareSvgMarkup(UiElement element)
    {
        var searchResult = await SearchApi.GetEditorGraphicAsync(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.TenantId, element.SurrogateKey);
        var markup = searchResult.Content;

        var xmlDocument = new XmlDocument();
        // LoadXml throws if the returned markup is not well-formed XML.
        xmlDocument.LoadXml(markup);
        
        XmlElement xmlElement = xmlDocument.DocumentElement;

        // Only digits are kept. A width of 300px and a height of 200px give the viewBox "0 0 300
        // 200", but a decimal value such as 12.5 would become 125.
        string width = Regex.Replace(xmlElement.GetAttribute("width"), "[^0-9]", "");
        string height = Regex.Replace(xmlElement.GetAttribute("height"), "[^0-9]", "");
        
        XmlAttribute viewBoxAttribute = xmlDocument.CreateAttribute("viewBox");
        viewBoxAttribute.Value = $"0 0 {width} {height}";

        xmlElement.Attributes.Append(viewBoxAttribute);
        xmlElement.SetAttribute("width", $"100px");
        xmlElement.SetAttribute("height", $"100px");
        
        return xmlDocument.OuterXml;
    }

    /// <summary>
    /// Switching either way starts from an empty element and clears ContainerId. Texts, links and
    /// images entered before the switch are dropped from the configuration.
    /// </summary>
    private void RelateToObjectToggle(bool isRelatedToObject)
    {
        var element = new ImageButtonElement();

        EditedConfiguration = EditedConfiguration with
        {
            IsRelatedToObject = isRelatedToObject,
            ContainerId = Guid.Empty,
            Element = element
        };
    }

    /// <summary>
    /// Fills the current language's link, title and text from the chosen element and links the
    /// widget to its container. The language's own image is removed so the preview falls back to
    /// the element's cached image or its SVG.
    /// </summary>
    private async Task SelectElement(UiElement selectedElement, ImageType imageType = ImageType.Image)
    {
        SelectedElement = selectedElement;
        
        // The link is BaseUri followed by the element container's journal path.
        var url = $"{NavigationService.BaseUri}{NavigationService.GetJournalUrl(selectedElement.ContainerId)}";

        var element = EditedConfiguration.Element with
        {
            ImageUrls = EditedConfiguration.Element.ImageUrls.Remove(LCID),
            TargetUrls = EditedConfiguration.Element.TargetUrls.SetItem(LCID, url),
            Titles = EditedConfiguration.Element.Titles.SetItem(LCID, selectedElement.Name),
            Texts = EditedConfiguration.Element.Texts.SetItem(LCID, selectedElement.Description)
        };

        EditedConfiguration = EditedConfiguration with
        {
            ImageType = imageType,
            ContainerId = selectedElement.ContainerId,
            IsRelatedToObject = true,
            Element = element
        };
        
        // Cleared before the fetch so an earlier element's graphic is not kept for an element
        // without one.
        SvgMarkup = string.Empty;
        if (selectedElement.CompressedEditorSvgExists)
        {
            SvgMarkup = await PrepareSvgMarkup(selectedElement);
        }
        
        StateHasChanged();
        ClearSearch();
    }

    /// <summary>
    /// Decides whether the preview box has something to show. An unrelated widget needs its own
    /// image URL. A related widget needs a cached element image in Image mode, or prepared SVG
    /// markup in Svg mode.
    /// </summary>
    private bool ShowImage()
    {
        if (!EditedConfiguration.IsRelatedToObject && !string.IsNullOrWhiteSpace(ImageUrl))
        {
            return true;
        }
                
        if (EditedConfiguration.IsRelatedToObject && !string.IsNullOrWhiteSpace(SelectedElement?.GetFromImageCache(NavigationService.BaseUri, GlobalState.Value.CurrentCompany.Id, GlobalState.Value.TenantId)) && EditedConfiguration.ImageType == ImageType.Image)
        {
            return true;
        }
                
        if (EditedConfiguration.IsRelatedToObject && !string.IsNullOrWhiteSpace(SvgMarkup) && EditedConfiguration.ImageType == ImageType.Svg)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each change of the search box starts a new search. An empty value clears the results instead
    /// of searching for everything.
    /// </summary>
    private async Task TextFilterChangedValue(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            ClearSearch();
            return;
        }

        SearchTerm = text;
        await ExecuteSearch();
    }

    private void UpdateImageUrl(ImageButtonElement element, string url)
    {
        var buttonElement = string.IsNullOrWhiteSpace(url)
            ? element with { ImageUrls = element.ImageUrls.Remove(LCID) }
            : element with { ImageUrls = element.ImageUrls.SetItem(LCID, url) };

        EditedConfiguration = EditedConfiguration with
        {
            ImageType = ImageType.Image,
            Element = buttonElement
        };
    }

    /// <summary>
    /// A blank value removes the current language's entry, so the field falls back to the default
    /// language's value on the next render. Callers pass EditedConfiguration.Element as read when
    /// the event fires.
    /// </summary>
    private void UpdateLinkUrl(ImageButtonElement element, string url)
    {
        var buttonElement = string.IsNullOrWhiteSpace(url)
            ? element with { TargetUrls = element.TargetUrls.Remove(LCID) }
            : element with { TargetUrls = element.TargetUrls.SetItem(LCID, url) };

        EditedConfiguration = EditedConfiguration with
        {
            Element = buttonElement
        };
    }

    /// <summary>
    /// Same pattern for ShortTitles. This field stays editable for related widgets and survives
    /// Save.
    /// </summary>
    private void UpdateShortTitle(ImageButtonElement element, string shortTitle)
    {
        var buttonElement = string.IsNullOrWhiteSpace(shortTitle)
            ? element with { ShortTitles = element.ShortTitles.Remove(LCID) }
            : element with { ShortTitles = element.ShortTitles.SetItem(LCID, shortTitle) };

        EditedConfiguration = EditedConfiguration with
        {
            Element = buttonElement
        };
    }

    /// <summary>
    /// Same pattern for Texts, fed by the description textarea.
    /// </summary>
    private void UpdateText(ImageButtonElement element, string title)
    {
        var buttonElement = string.IsNullOrWhiteSpace(title)
            ? element with { Texts = element.Texts.Remove(LCID) }
            : element with { Texts = element.Texts.SetItem(LCID, title) };

        EditedConfiguration = EditedConfiguration with
        {
            Element = buttonElement
        };
    }

    /// <summary>
    /// Same pattern for Titles.
    /// </summary>
    private void UpdateTitle(ImageButtonElement element, string title)
    {
        var buttonElement = string.IsNullOrWhiteSpace(title)
            ? element with { Titles = element.Titles.Remove(LCID) }
            : element with { Titles = element.Titles.SetItem(LCID, title) };

        EditedConfiguration = EditedConfiguration with
        {
            Element = buttonElement
        };
    }

    /// <summary>
    /// Uploads one queued file under a random GUID name and stores the returned URL in the current
    /// element for the snapshot's language.
    /// </summary>
    private async Task UploadImage(ImageButtonElement element, IBrowserFile file)
    {
        string fileName = Guid.NewGuid().ToString();

        // The stream is opened with a limit of 5 MiB, and element.Id is passed as the part's file
        // name.
        StreamPart fileContents = new(file.OpenReadStream(5 * 1024 * 1024), element.Id);
       
        // Always sent with OperationMode.Temporary, whatever mode Save was called with.
        var response = await WidgetApi.AddOrUpdateWidgetImage(
            ApplicationContext.Company.Id,
            ApplicationContext.Storage.Id,
            ViewId,
            nameof(FullSizeWidgetConfiguration),
            fileName,
            OperationMode.Temporary,
            fileContents);

        // On a failed status or an empty body, the data URL stays in the element and nothing is
        // reported.
        if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(response.Content))
        {
            return;
        }

        // GetLeftPart(UriPartial.Path) keeps the scheme, host and path of the Location header and
        // drops any query or fragment.
        string imageUrl = response.Headers.Location.GetLeftPart(UriPartial.Path);

        // The language comes from the snapshot, not from LCID, so an upload picked in one language
        // lands there even after the user switched languages.
        int lcid = element.ImageUrls.Keys.Single();
        EditedConfiguration = EditedConfiguration with
        {
            ImageType = ImageType.Image,
            Element = EditedConfiguration.Element with { ImageUrls = EditedConfiguration.Element.ImageUrls.SetItem(lcid, imageUrl) }
        };
    }

    /// <summary>
    /// Builds the form directly with the render-tree builder. Each sequence number is tied to one
    /// position in this code and must stay constant and increasing for Blazor's diffing, so new
    /// output needs new numbers rather than renumbering.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "divide-y space-y-4");

        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-sm text-trueGray-500");
        builder.AddContent(4, Localizer["Widget_FullSizeEditorComponent_Explanation"]);
        builder.AddMarkupContent(5, "\r\n        ");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "grid grid-cols-2 gap-4");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "md:w-2/2");
        builder.OpenElement(10, "dd");
        builder.AddAttribute(11, "class", "pt-4 mt-1 sm:mt-0 sm:justify-self-start");
        builder.OpenComponent<FormToggle>(12);
        builder.AddComponentParameter(13, "OnToggle", EventCallback.Factory.Create<bool>(this, EnableToggle));
        builder.AddComponentParameter(14, "Value", EditedConfiguration.IsEnabled);
        builder.AddComponentParameter(15, "Title", EditedConfiguration.IsEnabled
            ? Localizer["SwitchButton_Enabled"].Value
            : Localizer["SwitchButton_Disabled"].Value);
        builder.AddComponentParameter(16, "TitlePrefixed", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n            ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "md:w-2/2");
        builder.OpenElement(20, "dd");
        builder.AddAttribute(21, "class", "pt-4 mt-1 sm:mt-0 sm:justify-self-end");
        builder.OpenComponent<FormToggle>(22);
        builder.AddComponentParameter(23, "OnToggle", EventCallback.Factory.Create<bool>(this, RelateToObjectToggle));
        builder.AddComponentParameter(24, "Value", EditedConfiguration.IsRelatedToObject);
        builder.AddComponentParameter(25, "Title", Localizer["Widget_FullSizeWidgetEditorComponent_RelateToObject"].Value);
        builder.AddComponentParameter(26, "TitlePrefixed", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // The element search box and its result list appear only for a related widget.
        if (EditedConfiguration.IsRelatedToObject)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "pt-2 w-full");
            builder.OpenElement(29, "label");
            builder.AddAttribute(30, "for", "elementList");
            builder.AddAttribute(31, "class", "text-sm text-trueGray-500 font-medium mb-1");
            builder.AddContent(32, Localizer["Widget_FullSizeWidgetEditorComponent_SearchForObject"]);
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n            ");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "relative");
            builder.OpenComponent<TextFilter>(36);
            builder.AddComponentParameter(37, "Type", TextFilterType.Modern);
            builder.AddComponentParameter(38, "Icon", "fas fa-search");
            builder.AddComponentParameter(39, "OutlineAlwaysVisible", true);
            builder.AddComponentParameter(40, "HtmlIdentifier", "elementList");
            builder.AddComponentParameter(41, "Value", SearchTerm);
            builder.AddComponentParameter(42, "OnValueChanged", EventCallback.Factory.Create<string>(this, TextFilterChangedValue));
            builder.CloseComponent();
            builder.CloseElement();

            // Shown only when the server found more hits than the rows listed.
            if (TotalRecords > MAX_SEARCH_SIZE)
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "mt-4");
                builder.OpenElement(45, "span");
                builder.AddAttribute(46, "class", "text-sm text-trueGray-400 font-medium mb-1");
                builder.AddContent(47, Localizer["Widget_FullSizeWidgetEditorComponent_ShowingResults", MAX_SEARCH_SIZE, TotalRecords]);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            if (SuggestedResults.Any())
            {
                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "mt-4");
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "mt-1");

                foreach (UiElement element in SuggestedResults.Select(item => item.Element))
                {
                    builder.OpenElement(52, "div");
                    builder.AddAttribute(53, "data-id", $"filterElement-{element.Id}");
                    // Clicking a row selects that element with the default Image type. The lambda
                    // captures the element of its own iteration.
                    builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectElement(element)));
                    builder.AddAttribute(55, "class", "group border-t border-trueGray-200 py-2.5 px-1 transition-all duration-300 cursor-pointer group hover:bg-trueGray-100");

                    builder.OpenElement(56, "p");
                    builder.AddAttribute(57, "class", "font-medium text-trueGray-600 group-hover:underline group-hover:text-blue-600");
                    builder.AddContent(58, element.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(59, "\r\n                            ");

                    builder.OpenElement(60, "p");
                    builder.AddAttribute(61, "class", "text-sm text-trueGray-400 group-hover:text-trueGray-500");
                    // Shows the element's ancestor names joined with " / ", or nothing for an
                    // element without a path.
                    builder.AddContent(62, element.RootPath.Any()
                        ? string.Join(" / ", element.RootPath.Select(x => x.Name))
                        : "");
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "pt-4");

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "mt-2");
        builder.OpenElement(67, "label");
        builder.AddAttribute(68, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(69, Localizer["Widget_FullSizeWidgetEditorComponent_ShortTitleLabel"]);
        builder.CloseElement();
        builder.AddMarkupContent(70, "\r\n            ");
        builder.OpenComponent<FormInput>(71);
        builder.AddComponentParameter(72, "Name", "shorttitle");
        builder.AddComponentParameter(73, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateShortTitle(EditedConfiguration.Element, value)));
        builder.AddComponentParameter(74, "Type", "text");
        builder.AddComponentParameter(75, "Value", ShortTitle);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(76, "\r\n        ");

        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "mt-2");
        builder.OpenElement(79, "label");
        builder.AddAttribute(80, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(81, Localizer["Widget_FullSizeWidgetEditorComponent_TitleLabel"]);
        builder.CloseElement();
        builder.AddMarkupContent(82, "\r\n            ");
        builder.OpenComponent<FormInput>(83);
        builder.AddComponentParameter(84, "Name", "title");
        // The title, description and URL inputs are disabled for a related widget because
        // SelectElement fills them from the element.
        builder.AddComponentParameter(85, "IsDisabled", EditedConfiguration.IsRelatedToObject);
        builder.AddComponentParameter(86, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateTitle(EditedConfiguration.Element, value)));
        builder.AddComponentParameter(87, "Type", "text");
        builder.AddComponentParameter(88, "Value", Title);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(89, "\r\n        ");

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "mt-2");
        builder.OpenElement(92, "label");
        builder.AddAttribute(93, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(94, Localizer["Widget_FullSizeWidgetEditorComponent_DescriptionLabel"]);
        builder.CloseElement();
        builder.AddMarkupContent(95, "\r\n            ");
        builder.OpenElement(96, "textarea");
        builder.AddAttribute(97, "disabled", EditedConfiguration.IsRelatedToObject);
        builder.AddAttribute(98, "data-id", "element-description");
        builder.AddAttribute(99, "class", $"w-full shadow-sm text-lg px-2 pb-1.5 sm:text-sm {(EditedConfiguration.IsRelatedToObject ? "bg-gray-300" : "bg-gray-100")} leading-tight transition rounded-md border-2 border-trueGray-400 focus:ring-blue-600 focus:border-blue-600 outline-none");
        builder.AddAttribute(100, "rows", "6");
        builder.AddAttribute(101, "value", Text);
        builder.AddAttribute(102, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, value => UpdateText(EditedConfiguration.Element, value.Value as string)));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(103, "\r\n        ");

        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "mt-2");
        builder.OpenElement(106, "label");
        builder.AddAttribute(107, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(108, Localizer["Widget_FullSizeEditorComponent_UrlLabel"]);
        builder.CloseElement();
        builder.AddMarkupContent(109, "\r\n            ");
        builder.OpenComponent<FormInput>(110);
        builder.AddComponentParameter(111, "Name", "url");
        builder.AddComponentParameter(112, "IsDisabled", EditedConfiguration.IsRelatedToObject);
        builder.AddComponentParameter(113, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateLinkUrl(EditedConfiguration.Element, value)));
        builder.AddComponentParameter(114, "Type", "url");
        builder.AddComponentParameter(115, "Value", Url);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(116, "\r\n        ");

        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "class", "grid grid-cols-2 gap-4");

        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "md:w-2/2 relative");
        builder.OpenElement(121, "label");
        builder.AddAttribute(122, "class", "text-sm text-trueGray-500 font-medium mb-1");
        builder.AddContent(123, Localizer["Widget_FullSizeEditorComponent_ImageLabel"]);
        builder.CloseElement();

        // The SVG branch is shown only for Svg mode, and any other mode falls to the img preview.
        if (ShowImage())
        {
            builder.OpenElement(124, "div");

            if (EditedConfiguration?.ImageType == ImageType.Svg)
            {
                builder.OpenElement(125, "div");
                builder.AddAttribute(126, "class", "mx-auto max-w-lg w-full h-[100px] lg:h-[100px] flex items-center justify-center");
                builder.OpenElement(127, "a");
                builder.AddAttribute(128, "data-id", "preview-full-size-image");
                builder.OpenComponent<Svg>(129);
                builder.AddComponentParameter(130, "SvgMarkup", SvgMarkup);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(131, "\r\n                            ");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(132, "div");
                builder.AddAttribute(133, "class", "mx-auto max-w-lg w-full h-[60px] lg:h-[60px] flex justify-top");
                builder.OpenElement(134, "a");
                builder.AddAttribute(135, "data-id", "preview-full-size-image");
                builder.OpenElement(136, "img");
                builder.AddAttribute(137, "class", "w-full h-auto object-cover rounded-lg");
                // When ImageUrl is blank, ShowImage can only have returned true through its
                // cached-image case, which needs SelectedElement to be non-null, so the lookup
                // here has an element to work with.
                builder.AddAttribute(138, "src", string.IsNullOrWhiteSpace(ImageUrl)
                    ? SelectedElement.GetFromImageCache(NavigationService.BaseUri, GlobalState.Value.CurrentCompany.Id, GlobalState.Value.TenantId)
                    : ImageUrl);
                builder.CloseElement();
                builder.CloseElement();

                // The delete button exists only for an unrelated widget's own image, not for an
                // element's cached picture.
                if (!EditedConfiguration.IsRelatedToObject)
                {
                    builder.OpenElement(139, "div");
                    builder.OpenComponent<PopperTooltip>(140);
                    builder.AddComponentParameter(141, "ForceShow", true);
                    builder.AddComponentParameter(142, "Reference", (RenderFragment)(referenceBuilder =>
                    {
                        referenceBuilder.OpenElement(143, "button");
                        referenceBuilder.AddAttribute(144, "data-id", "btnDeleteImage");
                        referenceBuilder.AddAttribute(145, "type", "button");
                        referenceBuilder.AddAttribute(146, "class", "absolute bg-gray-100 rounded-lg text-red-500 top-0 right-0 w-8 h-8 t z-50");
                        referenceBuilder.AddAttribute(147, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteImage));
                        referenceBuilder.AddMarkupContent(148, "<i class=\"fa-regular fa-trash-can\"></i>");
                        referenceBuilder.CloseElement();
                    }));
                    builder.AddComponentParameter(149, "ToolTip", (RenderFragment)(toolTipBuilder =>
                    {
                        toolTipBuilder.AddContent(150, Localizer["Widget_FullSizeWidgetEditorComponent_DeleteImage"]);
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(151, "div");
            builder.AddAttribute(152, "class", "mx-auto max-w-lg w-full h-[100px] lg:h-[100px] border border-gray-300 flex items-center justify-center");
            builder.OpenElement(153, "label");
            builder.AddAttribute(154, "class", "text-sm text-trueGray-500 font-medium mb-1");
            builder.AddContent(155, Localizer["Widget_FullSizeWidgetEditorComponent_NoImage"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(156, "\r\n            ");

        builder.OpenElement(157, "div");
        builder.AddAttribute(158, "class", "md:w-2/2 flex flex-col justify-center");

        // An unrelated widget gets the file picker, and a related widget gets the Image or SVG
        // radio choice instead.
        if (!EditedConfiguration.IsRelatedToObject)
        {
            builder.OpenComponent<FormImageUpload>(159);
            builder.AddComponentParameter(160, "OnFileSelected", EventCallback.Factory.Create<IBrowserFile>(this, stream => ChangeImage(stream)));
            builder.CloseComponent();
        }
        else if (EditedConfiguration.IsRelatedToObject)
        {
            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "flex items-center mb-4");
            builder.AddAttribute(163, "style", "margin-top: 20px;");
            builder.OpenElement(164, "input");
            builder.AddAttribute(165, "data-id", "radioImage");
            builder.AddAttribute(166, "type", "radio");
            // The enum value renders as its name, which ChangeImageType parses back when the radio
            // changes.
            builder.AddAttribute(167, "value", ImageType.Image);
            builder.AddAttribute(168, "name", "imageType");
            builder.AddAttribute(169, "class", "mr-1");
            builder.AddAttribute(170, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeImageType));
            builder.AddAttribute(171, "checked", EditedConfiguration?.ImageType == ImageType.Image);
            builder.CloseElement();
            builder.AddMarkupContent(172, "\r\n                        ");
            builder.OpenElement(173, "label");
            builder.AddAttribute(174, "for", "image");
            builder.AddAttribute(175, "class", "text-sm text-trueGray-500 font-medium mb-1");
            builder.AddContent(176, Localizer["Widget_FullSizeWidgetEditorComponent_Radio_UseImage"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(177, "\r\n                    ");

            builder.OpenElement(178, "div");
            builder.AddAttribute(179, "class", "flex items-center");
            builder.OpenElement(180, "input");
            builder.AddAttribute(181, "data-id", "radioGraphic");
            builder.AddAttribute(182, "type", "radio");
            builder.AddAttribute(183, "value", ImageType.Svg);
            builder.AddAttribute(184, "name", "imageType");
            builder.AddAttribute(185, "class", "mr-1");
            builder.AddAttribute(186, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeImageType));
            builder.AddAttribute(187, "checked", EditedConfiguration?.ImageType == ImageType.Svg);
            builder.CloseElement();
            builder.AddMarkupContent(188, "\r\n                        ");
            builder.OpenElement(189, "label");
            builder.AddAttribute(190, "for", "graphic");
            builder.AddAttribute(191, "class", "text-sm text-trueGray-500 font-medium mb-1");
            builder.AddContent(192, Localizer["Widget_FullSizeWidgetEditorComponent_Radio_ProcessGraphic"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
