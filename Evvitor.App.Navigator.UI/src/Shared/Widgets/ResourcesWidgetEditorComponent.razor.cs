/*
 * Provides the editor for a resources widget: an enable toggle, a short title, title and
 * description for the culture being edited, and two editable lists of quick links and image
 * buttons. Every edit replaces the inherited EditedConfiguration with a new copy made by a `with`
 * expression; culture-specific texts are kept in dictionaries keyed by the inherited LCID. At
 * start-up a default culture is loaded, and titles in that culture are checked to decide whether
 * WidgetService should disable saving. The markup is built by hand in BuildRenderTree, whose input
 * callbacks route back into the Add, Remove, Move and Update methods.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using System.Globalization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared.Widgets;

/// <summary>
/// Derives from WidgetEditDialogBase for ResourcesWidgetConfiguration; EditedConfiguration and LCID
/// are not declared here and come from that base class.
/// </summary>
[Authorize]
public class ResourcesWidgetEditorComponent :
    WidgetEditDialogBase<ResourcesWidgetConfiguration>
{
    [Inject] private ICultureService CultureService { get; init; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Set by GetCulture and then read by IsRequired and OnActiveRequiredField, which both
    /// dereference its LCID.
    /// </summary>
    private CultureInfo _defaultCultureInfo;

    /// <summary>
    /// Marks inputs as required only while the culture being edited is the default culture, so
    /// other cultures may leave titles empty.
    /// </summary>
    private bool IsRequired => LCID == _defaultCultureInfo.LCID;

    /// <summary>
    /// Receives the save-disabled flag from the Add methods and from OnActiveRequiredField.
    /// </summary>
    [Inject] private IWidgetService WidgetService { get; init; }

    /// <summary>
    /// Starts loading the default culture through InvokeAsync without awaiting the returned task,
    /// so base initialization continues while the lookup may still be running.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        InvokeAsync(GetCulture);

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Appends a new element to the immutable array, producing a new configuration copy instead of
    /// changing the old one.
    /// </summary>
    private void AddImageButtonElement()
    {
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Add(new ImageButtonElement())
        };

        // Saving is switched off at once; only OnActiveRequiredField can switch it back on, after
        // it has checked every default-culture title.
        WidgetService.CallOnSaveDisabled( true );
    }

    /// <summary>
    /// Works the same way as AddImageButtonElement, but for the quick link list.
    /// </summary>
    private void AddQuickLinkElement()
    {
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = EditedConfiguration.QuickLinkElements.Add(new QuickLinkElement())
        };

        WidgetService.CallOnSaveDisabled( true );
    }

    /// <summary>
    /// Asks the culture service for the storage culture, passing an empty culture list, and keeps
    /// the result as the default culture used in required-field checks.
    /// </summary>
    private async Task GetCulture()
    {
        _defaultCultureInfo = await CultureService.GetStorageCultureAsync(ImmutableArray<Service.Search.Models.Search.EvvitorCulture>.Empty);
    }

    /// <summary>
    /// Reads the text stored for the culture being edited, with null as the fallback, so inputs for
    /// a culture with no entry are given a null Value.
    /// </summary>
    private string GetValue(ImmutableDictionary<int, string> dict)
        => dict.GetByCultureOrDefault(LCID, null);

    /// <summary>
    /// Receives the whole reordered list from WidgetOrderButtonsComponent and replaces the image
    /// button array with it; the list is not merged or checked here.
    /// </summary>
    private void MoveElement(
        ImmutableArray<ImageButtonElement> elements)
    {
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = elements
        };
    }
    
    /// <summary>
    /// Overload for quick links; the same whole-list replacement as the image button version.
    /// </summary>
    private void MoveElement(
        ImmutableArray<QuickLinkElement> elements)
    {
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = elements
        };
    }

    /// <summary>
    /// Recomputes whether saving must be disabled. It always reads titles in the default culture,
    /// not in the culture being edited, so filling a title in another culture never re-enables
    /// saving.
    /// </summary>
    private void OnActiveRequiredField()
    {
       var title = EditedConfiguration.Titles.GetByCultureOrDefault(_defaultCultureInfo.LCID, null);
       // Select is lazy; the titles are read only when Any walks them below.
       var quickLinksTitle = EditedConfiguration.QuickLinkElements.Select(s => s.Titles.GetByCultureOrDefault(_defaultCultureInfo.LCID, null));
       var imageButtonTitle = EditedConfiguration.ImageButtonElements.Select(s => s.Titles.GetByCultureOrDefault(_defaultCultureInfo.LCID, null));
       
       // True when the widget title or any element title in the default culture is null, empty or
       // whitespace. Example: widget title "Docs" and quick link titles "Help" and "" gives true,
       // so save stays disabled. With no elements at all, both Any calls return false and only the
       // widget title decides.
       var enableDisableSave = string.IsNullOrWhiteSpace(title) || quickLinksTitle.Any(string.IsNullOrWhiteSpace) || imageButtonTitle.Any(string.IsNullOrWhiteSpace);
       
       WidgetService.CallOnSaveDisabled( enableDisableSave );
    }

    /// <summary>
    /// ImmutableArray.Remove removes the first entry equal to the element, so if two entries
    /// compare equal, the first one is the one removed.
    /// </summary>
    private void RemoveImageButtonElement(ImageButtonElement element)
    {
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Remove(element)
        };
        
        // The check runs again because the removed element may have been the only one with an
        // empty default-culture title, which would let saving be enabled again.
        OnActiveRequiredField();
    }
    
    /// <summary>
    /// Same removal and recheck as RemoveImageButtonElement, for quick links.
    /// </summary>
    private void RemoveQuickLinkElement(QuickLinkElement element)
    {
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = EditedConfiguration.QuickLinkElements.Remove(element)
        };
        
        OnActiveRequiredField();
    }

    /// <summary>
    /// Called by FormToggle with the new switch state; the rendered label is chosen from IsEnabled
    /// on the next render.
    /// </summary>
    private void Toggle(bool isEnabled)
    {
        EditedConfiguration = EditedConfiguration with
        {
            IsEnabled = isEnabled
        };
    }

    /// <summary>
    /// SetItem adds the key or overwrites it, so texts in other cultures are kept. Example:
    /// Descriptions {1: "A"} with LCID 2 and "B" becomes {1: "A", 2: "B"}.
    /// </summary>
    private void UpdateDescription(string description)
    {
        EditedConfiguration = EditedConfiguration with
        {
            Descriptions = EditedConfiguration.Descriptions.SetItem(LCID, description)
        };
    }

    /// <summary>
    /// The icon is a single value shared by all cultures, unlike the title and URL, which are keyed
    /// by LCID.
    /// </summary>
    private void UpdateIcon(QuickLinkElement element, string icon)
    {
        var updatedQuickLinkElement = element with
        {
            Icon = icon
        };
        
        // ImmutableArray.Replace swaps the first entry equal to the old element and throws
        // ArgumentException if none is found, so the caller must pass the instance currently in
        // the array.
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = EditedConfiguration.QuickLinkElements.Replace(element, updatedQuickLinkElement)
        };
    }

    /// <summary>
    /// Builds an updated copy of the element with the image URL set for the current culture, then
    /// swaps it into the array in place, which keeps its position.
    /// </summary>
    private void UpdateImageUrl(ImageButtonElement element, string imageUrl)
    {
        var updatedImageButtonElement = element with
        {
            ImageUrls = element.ImageUrls.SetItem(LCID, imageUrl)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Replace(element, updatedImageButtonElement)
        };
    }

    /// <summary>
    /// Stores the short title for the current culture only; there is no required-field check for
    /// it.
    /// </summary>
    private void UpdateShortTitle(string shortTitle)
    {
        EditedConfiguration = EditedConfiguration with
        {
            ShortTitles = EditedConfiguration.ShortTitles.SetItem(LCID, shortTitle)
        };
    }

    /// <summary>
    /// Same copy-and-replace pattern as UpdateImageUrl, applied to the target URL dictionary.
    /// </summary>
    private void UpdateTargetUrl(ImageButtonElement element, string targetUrl)
    {
        var updatedImageButtonElement = element with
        {
            TargetUrls = element.TargetUrls.SetItem(LCID, targetUrl)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Replace(element, updatedImageButtonElement)
        };
    }

    /// <summary>
    /// Same copy-and-replace pattern, for the button text dictionary.
    /// </summary>
    private void UpdateText(ImageButtonElement element, string text)
    {
        var updatedImageButtonElement = element with
        {
            Texts = element.Texts.SetItem(LCID, text)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Replace(element, updatedImageButtonElement)
        };
    }

    /// <summary>
    /// Updates the widget title for the current culture. The save state is not recomputed here;
    /// that happens through the input's OnActiveRequiredField callback.
    /// </summary>
    private void UpdateTitle(string title)
    {
        EditedConfiguration = EditedConfiguration with
        {
            Titles = EditedConfiguration.Titles.SetItem(LCID, title)
        };
    }

    /// <summary>
    /// Quick link overload: sets the title for the current culture on a copy, then replaces the
    /// element at its existing position.
    /// </summary>
    private void UpdateTitle(QuickLinkElement element, string title)
    {
        var updatedQuickLinkElement = element with
        {
            Titles = element.Titles.SetItem(LCID, title)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = EditedConfiguration.QuickLinkElements.Replace(element, updatedQuickLinkElement)
        };
    }

    /// <summary>
    /// Image button overload; the three UpdateTitle overloads are told apart only by their
    /// parameter types.
    /// </summary>
    private void UpdateTitle(ImageButtonElement element, string title)
    {
        var updatedImageButtonElement = element with
        {
            Titles = element.Titles.SetItem(LCID, title)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            ImageButtonElements = EditedConfiguration.ImageButtonElements.Replace(element, updatedImageButtonElement)
        };
    }

    /// <summary>
    /// Sets the quick link URL for the current culture on a copy and swaps it in, like the other
    /// element updates.
    /// </summary>
    private void UpdateUrl(QuickLinkElement element, string url)
    {
        var updatedQuickLinkElement = element with
        {
            Urls = element.Urls.SetItem(LCID, url)
        };
        
        EditedConfiguration = EditedConfiguration with
        {
            QuickLinkElements = EditedConfiguration.QuickLinkElements.Replace(element, updatedQuickLinkElement)
        };
    }

    /// <summary>
    /// Sequence numbers are fixed constants, so each loop pass reuses the same numbers and Blazor's
    /// diff matches repeated rows by their position in the list.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Outer container for every section; it is closed by the last CloseElement in the method.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "divide-y space-y-4");

        // General section with the enable switch
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-sm text-trueGray-500");
        builder.AddContent(4, Localizer["Widget_ResourcesWidgetEditorComponent_Explanation"].Value);
        // The dd holding the toggle is opened inside the explanation paragraph and closed before
        // that paragraph is closed.
        builder.OpenElement(6, "dd");
        builder.AddAttribute(7, "class", "pt-4 mt-1 sm:mt-0 sm:flex");
        builder.OpenComponent<FormToggle>(8);
        // Each callback is created with this component as its receiver, so the handlers run
        // against this component's state.
        builder.AddComponentParameter(9, "OnToggle", EventCallback.Factory.Create<bool>(this, Toggle));
        builder.AddComponentParameter(10, "Value", EditedConfiguration.IsEnabled);
        // The label follows the current IsEnabled value, so it changes on the render after Toggle
        // runs.
        builder.AddComponentParameter(11, "Title", EditedConfiguration.IsEnabled
            ? Localizer["SwitchButton_Enabled"].Value
            : Localizer["SwitchButton_Disabled"].Value);
        // The toggle is always enabled and its title is shown before the switch.
        builder.AddComponentParameter(12, "Enabled", true);
        builder.AddComponentParameter(13, "TitlePrefixed", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Short title, title and description
        builder.OpenElement(15, "div");
        // Groups the short title, title and description inputs; only the title input is marked as
        // required.
        builder.AddAttribute(16, "class", "pt-4");

        builder.OpenElement(17, "div");
        builder.OpenComponent<FormInput>(18);
        builder.AddComponentParameter(19, "Name", "shortTitle");
        builder.AddComponentParameter(20, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateShortTitle(value)));
        builder.AddComponentParameter(21, "Placeholder", Localizer["Widget_ResourcesWidgetEditorComponent_ShortTitlePlaceholder"].Value);
        builder.AddComponentParameter(22, "Type", "text");
        // Shows the stored value for the current culture, or null when none exists.
        builder.AddComponentParameter(23, "Value", GetValue(EditedConfiguration.ShortTitles));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "mt-2");
        builder.OpenComponent<FormInput>(27);
        builder.AddComponentParameter(28, "Name", "title");
        builder.AddComponentParameter(29, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateTitle(value)));
        builder.AddComponentParameter(30, "Placeholder", Localizer["Widget_ResourcesWidgetEditorComponent_TitlePlaceholder"].Value);
        builder.AddComponentParameter(31, "Type", "text");
        builder.AddComponentParameter(32, "Value", GetValue(EditedConfiguration.Titles));
        // Required only in the default culture; see IsRequired.
        builder.AddComponentParameter(33, "IsRequired", IsRequired);
        // The bool passed by FormInput is ignored, because the handler takes no arguments and
        // recomputes the whole save state itself.
        builder.AddComponentParameter(34, "OnActiveRequiredField", EventCallback.Factory.Create<bool>(this, OnActiveRequiredField));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "mt-2");
        builder.OpenComponent<FormInput>(38);
        builder.AddComponentParameter(39, "Name", "description");
        builder.AddComponentParameter(40, "OnValueChange", EventCallback.Factory.Create<string>(this, value => UpdateDescription(value)));
        builder.AddComponentParameter(41, "Placeholder", Localizer["Widget_ResourcesWidgetEditorComponent_DescriptionPlaceholder"].Value);
        builder.AddComponentParameter(42, "Type", "text");
        // The description is optional and has no required-field callback.
        builder.AddComponentParameter(43, "Value", GetValue(EditedConfiguration.Descriptions));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // Quick links
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "pt-4");
        builder.OpenElement(47, "p");
        builder.AddAttribute(48, "class", "text-sm text-trueGray-500");
        builder.AddContent(49, Localizer["Widget_QuickLinksWidgetEditorComponent_Explanation"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // One block per quick link, in array order.
        for (var index = 0; index < EditedConfiguration.QuickLinkElements.Length; index++)
        {
            // A per-iteration copy is needed because the for loop variable is shared across
            // iterations; lambdas that captured index itself would all see the final value,
            // Length, and fail when indexing.
            var elementIndex = index;

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "pt-4");

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "flex items-right justify-between");
            builder.OpenElement(54, "label");
            builder.AddAttribute(55, "class", "text-trueGray-800 font-bold mb-2");
            builder.AddContent(56, Localizer["Widget_QuickLinksWidgetEditorComponent_Title"].Value);
            builder.AddContent(57, ": ");
            // The row heading repeats the element's title in the current culture.
            builder.AddContent(58, GetValue(EditedConfiguration.QuickLinkElements[elementIndex].Titles));
            builder.CloseElement();
            // The order buttons get the index and the whole list, and return a new list through
            // ElementsListChanged, which MoveElement stores.
            builder.OpenComponent<WidgetOrderButtonsComponent<QuickLinkElement>>(60);
            builder.AddComponentParameter(61, "ElementIndex", elementIndex);
            builder.AddComponentParameter(62, "ElementsList", EditedConfiguration.QuickLinkElements);
            builder.AddComponentParameter(63, "ElementsListChanged",
                EventCallback.Factory.Create<ImmutableArray<QuickLinkElement>>(this, elements => MoveElement(elements)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            builder.OpenComponent<FormInput>(66);
            builder.AddComponentParameter(67, "Name", "quickLinksTitle");
            builder.AddComponentParameter(68, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateTitle(EditedConfiguration.QuickLinkElements[elementIndex], value)));
            builder.AddComponentParameter(69, "Placeholder", Localizer["Widget_QuickLinksWidgetEditorComponent_TitlePlaceholder"].Value);
            builder.AddComponentParameter(70, "Type", "text");
            builder.AddComponentParameter(71, "Value", GetValue(EditedConfiguration.QuickLinkElements[elementIndex].Titles));
            // Quick link titles follow the same required rule as the widget title.
            builder.AddComponentParameter(72, "IsRequired", IsRequired);
            builder.AddComponentParameter(73, "OnActiveRequiredField", EventCallback.Factory.Create<bool>(this, OnActiveRequiredField));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "mt-2");
            builder.OpenComponent<FormInput>(77);
            builder.AddComponentParameter(78, "Name", "quickLinksUrl");
            builder.AddComponentParameter(79, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateUrl(EditedConfiguration.QuickLinkElements[elementIndex], value)));
            builder.AddComponentParameter(80, "Placeholder", Localizer["Widget_QuickLinksWidgetEditorComponent_UrlPlaceholder"].Value);
            // The URL input uses the url input type; the value is stored per culture.
            builder.AddComponentParameter(81, "Type", "url");
            builder.AddComponentParameter(82, "Value", GetValue(EditedConfiguration.QuickLinkElements[elementIndex].Urls));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "mt-2");
            builder.OpenComponent<FormSelectIcons>(86);
            // The icon picker is bound to the shared Icon value, not to a culture entry.
            builder.AddComponentParameter(87, "Value", EditedConfiguration.QuickLinkElements[elementIndex].Icon);
            builder.AddComponentParameter(88, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateIcon(EditedConfiguration.QuickLinkElements[elementIndex], value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "mt-4");
            builder.OpenElement(92, "button");
            // The loop variable is used directly here because the string is built immediately and
            // no lambda captures it.
            builder.AddAttribute(93, "data-id", "btnDeleteResourcesQuickLink-" + index);
            builder.AddAttribute(94, "class", "text-red-600 text-sm font-medium");
            builder.AddAttribute(95, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveQuickLinkElement(EditedConfiguration.QuickLinkElements[elementIndex])));
            builder.AddContent(96, Localizer["Widget_QuickLinksWidgetEditorComponent_Delete"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "pt-4");
        builder.OpenElement(99, "button");
        builder.AddAttribute(100, "class", "text-blue-600 text-sm font-medium");
        // Adding a quick link also disables saving until the titles are checked again.
        builder.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddQuickLinkElement));
        builder.AddContent(102, Localizer["Widget_QuickLinksWidgetEditorComponent_AddNew"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Image buttons
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "pt-4");
        builder.OpenElement(106, "p");
        builder.AddAttribute(107, "class", "text-sm text-trueGray-500");
        builder.AddContent(108, Localizer["Widget_ImageButtonWidgetEditorComponent_Explanation"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Same layout as the quick link loop, with title, text, image URL and target URL inputs
        // for each image button.
        for (var index = 0; index < EditedConfiguration.ImageButtonElements.Length; index++)
        {
            // Copied for the same closure reason as in the quick link loop.
            var elementIndex = index;

            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "pt-4");

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "flex items-center justify-between");
            builder.OpenElement(113, "label");
            builder.AddAttribute(114, "class", "text-trueGray-800 font-bold mb-2");
            builder.AddContent(115, Localizer["Widget_ImageButtonWidgetEditorComponent_Title"].Value);
            builder.AddContent(116, ": ");
            builder.AddContent(117, GetValue(EditedConfiguration.ImageButtonElements[elementIndex].Titles));
            builder.CloseElement();
            // Reordering image buttons goes through MoveElement's
            // ImmutableArray<ImageButtonElement> overload.
            builder.OpenComponent<WidgetOrderButtonsComponent<ImageButtonElement>>(119);
            builder.AddComponentParameter(120, "ElementIndex", elementIndex);
            builder.AddComponentParameter(121, "ElementsList", EditedConfiguration.ImageButtonElements);
            builder.AddComponentParameter(122, "ElementsListChanged",
                EventCallback.Factory.Create<ImmutableArray<ImageButtonElement>>(this, elements => MoveElement(elements)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(124, "div");
            builder.OpenComponent<FormInput>(125);
            builder.AddComponentParameter(126, "Name", "imageButtonTitle");
            builder.AddComponentParameter(127, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateTitle(EditedConfiguration.ImageButtonElements[elementIndex], value)));
            builder.AddComponentParameter(128, "Placeholder", Localizer["Widget_ImageButtonWidgetEditorComponent_TitlePlaceholder"].Value);
            builder.AddComponentParameter(129, "Type", "text");
            builder.AddComponentParameter(130, "Value", GetValue(EditedConfiguration.ImageButtonElements[elementIndex].Titles));
            // Image button titles are required in the default culture, like quick link titles.
            builder.AddComponentParameter(131, "IsRequired", IsRequired);
            builder.AddComponentParameter(132, "OnActiveRequiredField", EventCallback.Factory.Create<bool>(this, OnActiveRequiredField));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "mt-2");
            builder.OpenComponent<FormInput>(136);
            builder.AddComponentParameter(137, "Name", "imageButtonText");
            // The button text is stored per culture and is not required.
            builder.AddComponentParameter(138, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateText(EditedConfiguration.ImageButtonElements[elementIndex], value)));
            builder.AddComponentParameter(139, "Placeholder", Localizer["Widget_ImageButtonWidgetEditorComponent_TextPlaceholder"].Value);
            builder.AddComponentParameter(140, "Type", "text");
            builder.AddComponentParameter(141, "Value", GetValue(EditedConfiguration.ImageButtonElements[elementIndex].Texts));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "mt-2");
            builder.OpenComponent<FormInput>(145);
            builder.AddComponentParameter(146, "Name", "imageButtonImageUrl");
            builder.AddComponentParameter(147, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateImageUrl(EditedConfiguration.ImageButtonElements[elementIndex], value)));
            builder.AddComponentParameter(148, "Placeholder", Localizer["Widget_ImageButtonWidgetEditorComponent_ImageUrlPlaceholder"].Value);
            builder.AddComponentParameter(149, "Type", "url");
            builder.AddComponentParameter(150, "Value", GetValue(EditedConfiguration.ImageButtonElements[elementIndex].ImageUrls));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "class", "mt-2");
            builder.OpenComponent<FormInput>(154);
            builder.AddComponentParameter(155, "Name", "imageButtonTargetUrl");
            builder.AddComponentParameter(156, "OnValueChange",
                EventCallback.Factory.Create<string>(this, value => UpdateTargetUrl(EditedConfiguration.ImageButtonElements[elementIndex], value)));
            builder.AddComponentParameter(157, "Placeholder", Localizer["Widget_ImageButtonWidgetEditorComponent_TargetUrlPlaceholder"].Value);
            builder.AddComponentParameter(158, "Type", "url");
            builder.AddComponentParameter(159, "Value", GetValue(EditedConfiguration.ImageButtonElements[elementIndex].TargetUrls));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "mt-4");
            builder.OpenElement(163, "button");
            builder.AddAttribute(164, "class", "text-red-600 text-sm font-medium");
            builder.AddAttribute(165, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveImageButtonElement(EditedConfiguration.ImageButtonElements[elementIndex])));
            builder.AddContent(166, Localizer["Widget_ImageButtonWidgetEditorComponent_Delete"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.OpenElement(167, "div");
        builder.AddAttribute(168, "class", "pt-4");
        builder.OpenElement(169, "button");
        builder.AddAttribute(170, "class", "text-blue-600 text-sm font-medium");
        // Adding an image button disables saving, like adding a quick link.
        builder.AddAttribute(171, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddImageButtonElement));
        builder.AddContent(172, Localizer["Widget_ImageButtonWidgetEditorComponent_AddNew"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Closes the outer container opened at the start of the method.
        builder.CloseElement();
    }
}
