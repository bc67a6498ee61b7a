/*
 * Edits a slider widget's configuration: an enabled flag and an ordered list of slides, each with
 * a title, link URL and image URL per language. Every edit builds a new configuration with `with`
 * and immutable collection methods, and assigns it to EditedConfiguration. Image changes are only
 * queued while editing. Save sends the uploads first, then the deletions, then hands the
 * configuration to the base Save. Cancel drops both queues, and no image request has been made
 * before Save, so cancelling sends nothing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using System.Collections.Immutable;
using Fluxor;
using Refit;

namespace Evvitor.App.Navigator.UI.Shared.Widgets
{
    [Authorize]
    public class SliderWidgetEditorComponent : WidgetEditDialogBase<SliderWidgetConfiguration>
    {
        #region Required parameters
        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<Resources.SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;
        [Inject]
        private IWidgetsApi WidgetApi { get; init; } = null!;

        /// <summary>
        /// Pending uploads. The language is recorded when the file is chosen, so changing language
        /// before saving still sets the URL for the language the file was picked in. Choosing twice
        /// for one slide queues two uploads.
        /// </summary>
        private readonly List<(SliderWidgetElement Element, IBrowserFile File, int Lcid)> _filesToAdd = [];
        /// <summary>
        /// Removed slides whose image gets a delete request on Save, one request per element id.
        /// </summary>
        private readonly List<SliderWidgetElement> _filesToRemove = [];

        /// <summary>
        /// Controls whether the enable toggle is usable: it is only while at least one slide
        /// exists.
        /// </summary>
        private bool HasWidgetElements => EditedConfiguration.Elements.Any();
        #endregion

        /// <summary>
        /// Only the queues are cleared here; the configuration edits themselves are not reverted by
        /// this method.
        /// </summary>
        public override Task Cancel()
        {
            _filesToRemove.Clear();
            _filesToAdd.Clear();
            return Task.CompletedTask;
        }

        public override async Task<SliderWidgetConfiguration> Save(OperationMode mode)
        {
            // One request per selected file, run one after another. If a slide got several files,
            // each is uploaded in turn under the same element id. A slide removed since is skipped.
            foreach (var (element, file, lcid) in _filesToAdd)
            {
                if (!EditedConfiguration.Elements.Any(e => e.Id == element.Id))
                {
                    continue;
                }

                await UploadImage(element, file, lcid, mode);
            }

            // Deletions run after all uploads, in the order the slides were removed.
            foreach (var file in _filesToRemove)
            {
                await WidgetApi.DeleteWidgetImage(ApplicationContext.Company.Id, ApplicationContext.Storage.Id, ViewId, EditedConfiguration.GetType().Name, file.Id, mode);
            }

            // A slider with no slides is always saved as disabled, whatever the toggle showed.
            if (EditedConfiguration.Elements.IsEmpty)
            {
                EditedConfiguration = EditedConfiguration with { IsEnabled = false };
            }

            // The base save runs last, so the image URLs set by successful uploads are part of
            // what it saves.
            return await base.Save(mode);
        }

        private void AddElement()
        {
            // The new slide goes at the end, with no titles, URLs or image yet.
            EditedConfiguration = EditedConfiguration with
            {
                Elements = EditedConfiguration.Elements.Add(new SliderWidgetElement())
            };
        }

        /// <summary>
        /// The order buttons hand back the whole reordered array, which replaces the current one as
        /// is.
        /// </summary>
        private void MoveElement(ImmutableArray<SliderWidgetElement> elements)
        {
            EditedConfiguration = EditedConfiguration with
            {
                Elements = elements
            };
        }

        private void RemoveElement(SliderWidgetElement element)
        {
            _filesToRemove.Add(element);

            // Length is read before the removal, so the flag stays on only if a slide remains. For
            // example, removing the only slide of an enabled slider gives 1 > 1, false, so it
            // turns off; with three slides it keeps its value.
            EditedConfiguration = EditedConfiguration with
            {
                IsEnabled = EditedConfiguration.Elements.Length > 1 && EditedConfiguration.IsEnabled,
                Elements = EditedConfiguration.Elements.Remove(element)
            };
        }

        private void SelectFile(SliderWidgetElement element, IBrowserFile file)
        {
            // The element is kept as it is now; UploadImage later finds its replacement by Id.
            _filesToAdd.Add((element, file, LCID));
        }

        private void Toggle(bool isEnabled)
        {
            EditedConfiguration = EditedConfiguration with
            {
                IsEnabled = isEnabled
            };
        }

        /// <summary>
        /// Sets the URL only for the given language. Other languages keep their values.
        /// </summary>
        private void UpdateImageUrl(SliderWidgetElement element, string url, int lcid)
        {
            var value = element with
            {
                ImageUrls = element.ImageUrls.SetItem(lcid, url)
            };

            // ImmutableArray.Replace looks for an element equal to the one passed and throws if
            // none is found, so callers must pass the element currently in Elements.
            EditedConfiguration = EditedConfiguration with
            {
                Elements = EditedConfiguration.Elements.Replace(element, value)
            };
        }

        private void UpdateLinkUrl(SliderWidgetElement element, string url)
        {
            // Only the entry for the current LCID changes; link URLs for other languages stay as
            // they were.
            var value = element with
            {
                LinkUrls = element.LinkUrls.SetItem(LCID, url)
            };

            EditedConfiguration = EditedConfiguration with
            {
                Elements = EditedConfiguration.Elements.Replace(element, value)
            };
        }

        private void UpdateTitle(SliderWidgetElement element, string title)
        {
            // Same as the link URL: only the title for the current LCID is set or overwritten.
            var value = element with
            {
                Titles = element.Titles.SetItem(LCID, title)
            };

            EditedConfiguration = EditedConfiguration with
            {
                Elements = EditedConfiguration.Elements.Replace(element, value)
            };
        }

        /// <summary>
        /// Uploads one file under the element's id. The stored URL is then updated only for the
        /// language the file was chosen in.
        /// </summary>
        private async Task UploadImage(SliderWidgetElement element, IBrowserFile file, int lcid, OperationMode mode)
        {
            // 5 << 20 is 5,242,880 bytes, the largest size OpenReadStream will read; a bigger file
            // fails when read. The element id is sent as the part's file name.
            var upload = new StreamPart(file.OpenReadStream(5 << 20), element.Id);
            // The configuration type's name is sent as the widget type, together with the company,
            // storage and view ids.
            var response = await WidgetApi.AddOrUpdateWidgetImage(ApplicationContext.Company.Id, ApplicationContext.Storage.Id, ViewId, typeof(SliderWidgetConfiguration).Name, element.Id, mode, upload);

            // The new URL comes from the Location header, not the body; the body only has to be
            // non-blank. A failed response leaves the URL unchanged and no exception is raised
            // here.
            if (response.IsSuccessStatusCode && string.IsNullOrWhiteSpace(response.Content) is false)
            {
                // GetLeftPart(UriPartial.Path) drops the query string and fragment. For example,
                // ".../img.png?v=2" becomes ".../img.png". The element is the one kept when the file
                // was chosen; edits since (a title) replaced it in Elements, so it is found by Id.
                UpdateImageUrl(EditedConfiguration.Elements.First(e => e.Id == element.Id), response.Headers.Location!.GetLeftPart(UriPartial.Path), lcid);
            }
        }

        /// <summary>
        /// Builds the markup by hand. The loop body reuses the same sequence numbers for every
        /// slide, which the renderer's diffing allows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "divide-y space-y-4");

            builder.OpenElement(2, "p");
            builder.AddAttribute(3, "class", "text-sm text-trueGray-500");
            builder.AddContent(4, Localizer["Widget_SliderWidgetEditorComponent_Explanation"].Value);

            builder.OpenElement(6, "dd");
            builder.AddAttribute(7, "class", "pt-4 mt-1 sm:mt-0 sm:flex");
            builder.OpenComponent<FormToggle>(8);
            // The toggle's value and its Enabled state are separate: the value comes from
            // IsEnabled, and Enabled depends only on whether any slide exists.
            builder.AddComponentParameter(9, "Enabled", HasWidgetElements);
            builder.AddComponentParameter(10, "OnToggle", EventCallback.Factory.Create<bool>(this, Toggle));
            builder.AddComponentParameter(11, "Value", EditedConfiguration.IsEnabled);
            builder.AddComponentParameter(12, "Title", EditedConfiguration.IsEnabled
                ? Localizer["SwitchButton_Enabled"].Value
                : Localizer["SwitchButton_Disabled"].Value);
            builder.AddComponentParameter(13, "TitlePrefixed", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // One block per slide, in array order: header with title and order buttons, title
            // input, link input, image picker, delete button.
            for (var index = 0; index < EditedConfiguration.Elements.Length; index++)
            {
                // The loop variable changes after each pass, so the lambdas below capture this
                // per-pass copy. Otherwise every handler would see the final index.
                var elementIndex = index;
                // current feeds only the values shown now. Handlers read Elements[elementIndex]
                // when they run, because an earlier edit may have replaced this instance. Replace
                // would not find the stale copy.
                var current = EditedConfiguration.Elements[elementIndex];

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "pt-4");

                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "flex items-center justify-between");
                builder.OpenElement(18, "label");
                builder.AddAttribute(19, "class", "text-trueGray-800 font-bold mb-2");
                builder.AddContent(20, Localizer["Widget_SliderWidgetEditorComponent_Title"].Value);
                builder.AddContent(21, ": ");
                builder.AddContent(22, current.Titles.GetByCultureOrDefault(LCID, null));
                builder.CloseElement();

                builder.OpenComponent<WidgetOrderButtonsComponent<SliderWidgetElement>>(24);
                builder.AddComponentParameter(25, "ElementIndex", elementIndex);
                // The order buttons get the whole list and the slide's index, so they can build
                // the reordered array themselves.
                builder.AddComponentParameter(26, "ElementsList", EditedConfiguration.Elements);
                builder.AddComponentParameter(27, "ElementsListChanged",
                    EventCallback.Factory.Create<ImmutableArray<SliderWidgetElement>>(this, elements => MoveElement(elements)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(29, "div");
                builder.OpenComponent<FormInput>(30);
                builder.AddComponentParameter(31, "Name", "title");
                builder.AddComponentParameter(32, "OnValueChange",
                    EventCallback.Factory.Create<string>(this, value => UpdateTitle(EditedConfiguration.Elements[elementIndex], value)));
                builder.AddComponentParameter(33, "Placeholder", Localizer["Widget_SliderWidgetEditorComponent_TitlePlaceholder"].Value);
                builder.AddComponentParameter(34, "Type", "text");
                builder.AddComponentParameter(35, "Value", current.Titles.GetByCultureOrDefault(LCID, null));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "mt-2");
                builder.OpenComponent<FormInput>(39);
                builder.AddComponentParameter(40, "Name", "url");
                builder.AddComponentParameter(41, "OnValueChange",
                    EventCallback.Factory.Create<string>(this, value => UpdateLinkUrl(EditedConfiguration.Elements[elementIndex], value)));
                builder.AddComponentParameter(42, "Placeholder", Localizer["Widget_SliderWidgetEditorComponent_UrlPlaceholder"].Value);
                builder.AddComponentParameter(43, "Type", "url");
                builder.AddComponentParameter(44, "Value", current.LinkUrls.GetByCultureOrDefault(LCID, null));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "mt-4");
                builder.OpenComponent<FormImageUpload>(48);
                // Picking a file only queues it; nothing is uploaded until Save.
                builder.AddComponentParameter(49, "OnFileSelected",
                    EventCallback.Factory.Create<IBrowserFile>(this, stream => SelectFile(EditedConfiguration.Elements[elementIndex], stream)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "mt-4");
                builder.OpenElement(53, "button");
                builder.AddAttribute(54, "class", "text-red-600 text-sm font-medium");
                builder.AddAttribute(55, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveElement(EditedConfiguration.Elements[elementIndex])));
                builder.AddContent(56, Localizer["Widget_SliderWidgetEditorComponent_Delete"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "pt-4");
            builder.OpenElement(59, "button");
            builder.AddAttribute(60, "class", "text-blue-600 text-sm font-medium");
            // The add button sits after all slide blocks, so a new slide shows up at the bottom of
            // the list.
            builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddElement));
            builder.AddContent(62, Localizer["Widget_SliderWidgetEditorComponent_AddNew"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
