/*
 * Renders the header of a journal element page by hand in BuildRenderTree. The header holds a
 * breadcrumb of the element's root path, its image, name and type tag, an optional version
 * dropdown, an optional live-data toggle with a time-frame picker, and buttons for requests,
 * subscriptions or favorites, and link sharing. OnInitializedAsync binds the live-data and user
 * slices of the global Fluxor state, subscribes to live-data actions and asks the live-data
 * service whether any elements have live data. OnParametersSetAsync then fills a live-data count
 * for each time range, preferring a local-storage cache. Clicks become Fluxor dispatches that open
 * modals or switch live data on and off, and re-rendering waits for the element's VersionId to
 * change.
 */
using System.Web;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.Graphic;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Header;

[Authorize]
public class HeaderComponent : FluxorComponent
{
    /// <summary>
    /// Backing field for Element. It starts as an empty JournalElement, and the init accessor
    /// replaces a null parameter with a new one, so members can read Element without null checks.
    /// </summary>
    private IHasAllElementInformation _element = new JournalElement();

    /// <summary>
    /// Decides whether the toggle title shows the live-data count. It is copied from global state
    /// when SetLiveDataCountAction arrives and set directly by ShowLiveData; while it is false the
    /// title is formatted with 0.
    /// </summary>
    private bool _liveDataButtonEnabled;

    /// <summary>
    /// Maps a RangePreset Id to the number of live-data entries found for that range. It is filled
    /// in OnParametersSetAsync and the same instance is handed to TimeFramePicker. Entries are
    /// never removed, so an Id that is already present is not fetched again while the component
    /// lives.
    /// </summary>
    private Dictionary<int, int> _liveDataMappingPerTimeRange = new();

    /// <summary>
    /// Range presets offered to the time-frame picker. They are rebuilt by DateRanges on every
    /// parameter set while _showLiveDataButton is true and otherwise stay an empty list.
    /// </summary>
    private List<RangePreset> _liveDataPickerDateRanges = new();

    /// <summary>
    /// Holds the VersionId seen at the end of the last OnParametersSetAsync, whatever the name
    /// suggests; the next call compares against it to set _shouldRender.
    /// </summary>
    private Guid _previousElementId;
    private bool _shouldRender;

    /// <summary>
    /// True when the live-data service reported at least one element with live data. It is computed
    /// once in OnInitializedAsync and both gates range loading and hides the live-data block with
    /// display: none.
    /// </summary>
    private bool _showLiveDataButton;
    [Parameter] public RenderFragment? Content { get; set; }

    [Parameter]
    public IHasAllElementInformation Element
    {
        get => _element;
        init => _element = value ?? new JournalElement();
    }

    /// <summary>
    /// Together with the "enable-live-data" feature flag, decides whether the live-data block is
    /// emitted at all.
    /// </summary>
    [Parameter] public bool IsLiveDataSupported { get; set; }

    /// <summary>
    /// These selections over GlobalState carry no value until Select is called in
    /// OnInitializedAsync, so nothing may read Value before that.
    /// </summary>
    [Inject]
    private IStateSelection<GlobalState, LiveDataInfo> LiveDataInfo { get; init; } = null!;
    [Inject]
    private IStateSelection<GlobalState, UserDto> UserInfo { get; init; } = null!;

    [Inject] private IActionSubscriber ActionSubscriber { get; init; } = null!;

    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private IFavoriteService FavoriteService { get; init; } = null!;

    /// <summary>
    /// Disabled when the "disable-request-to-related-element" flag is on or the navigation service
    /// refuses the request modal for this element type. The property is re-evaluated on each read,
    /// which happens twice per render.
    /// </summary>
    private bool DisableRequestButton =>
        FeatureService.IsActivated("disable-request-to-related-element") ||
        !NavigationService.CanNavigateToRequestModal(Element?.Type);

    /// <summary>
    /// Depends only on whether the subscription modal may open for the element type; it drives both
    /// the disabled attribute and the faded style.
    /// </summary>
    private bool DisableSubscriptionButton => !NavigationService.CanNavigateToSubscriptionModal(Element?.Type);

    [Inject] private IFeatureService FeatureService { get; init; } = null!;

    [Inject] private ILiveDataService LiveDataService { get; init; } = null!;

    [Inject] private ILocalStorageServiceForSpecificRange LocalStorageServiceForSpecificRange { get; init; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // The selections must be bound first, because the action handlers below and the key built
        // in OnParametersSetAsync read their Value.
        LiveDataInfo.Select(state => state.LiveDataInfo);
        UserInfo.Select(state => state.UserInfo);

        // A LoadLiveDataAction only requests a render. After the first render that request still
        // passes through ShouldRender, so it takes effect only while _shouldRender is true.
        SubscribeToAction<LoadLiveDataAction>(_ => StateHasChanged());
        // Copies ShowLiveData from global state so the toggle title shows the count only while
        // live data is on; no render is requested here.
        SubscribeToAction<SetLiveDataCountAction>(_ =>
        {
            _liveDataButtonEnabled = LiveDataInfo?.Value?.ShowLiveData ?? false;
        });

        // Any positive count enables range loading in OnParametersSetAsync, while 0 keeps the
        // live-data block hidden. _showLiveDataButton is set only here, so a later Element
        // parameter does not change it.
        var numberOfAvailableElementsWithLiveData = await LiveDataService.GetNumberOfElementsWithLiveData(Element.ElementId);
        _showLiveDataButton = numberOfAvailableElementsWithLiveData > 0;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs after OnInitializedAsync and again each time the parent passes parameters.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // True only when VersionId differs from the one recorded on the previous call. On the
        // first call _previousElementId is the default Guid, so any other VersionId counts as new.
        _shouldRender = Element.VersionId != _previousElementId;

        if (_showLiveDataButton)
        {
            // Fresh presets are built each time, so their start and end dates follow the current
            // clock, while the counts dictionary stays keyed by Id alone.
            _liveDataPickerDateRanges = DateRanges();
            foreach (var timeRange in _liveDataPickerDateRanges)
            {
                // Ids that already have a count skip both the cache lookup and the service call.
                if (!_liveDataMappingPerTimeRange.ContainsKey(timeRange.Id))
                {
                    // The key joins user id, element id and the start and end dates as unpadded
                    // year, month and day parts; a start in month 3 on day 7, for instance,
                    // contributes "_3_7" after the year. Time of day is left out, so ranges on the
                    // same days share one key.
                    var key =
                        $"{UserInfo.Value.Id}_{Element.ElementId}_{timeRange.StartDate.Year}_{timeRange.StartDate.Month}_{timeRange.StartDate.Day}_{timeRange.EndDate.Year}_{timeRange.EndDate.Month}_{timeRange.EndDate.Day}";
                    // Local storage is tried first, and only a null result falls through to the
                    // service query for this range.
                    var livedata = await LocalStorageServiceForSpecificRange.GetItemAsync<List<LiveDataDto>>(key) ??
                                   await LiveDataService.GetLiveDataInSpecificDateRange(Element.ElementId,
                                       timeRange.StartDate,
                                       timeRange.EndDate);
                    // The list is written back whether or not it came from the cache, so every
                    // read pushes the entry's expiry to 15 minutes after the current UTC time.
                    await LocalStorageServiceForSpecificRange.SetItemAsync(key, livedata, DateTime.UtcNow.AddMinutes(15));
                    // Only the entry count is kept in the component; the list itself stays in
                    // local storage.
                    _liveDataMappingPerTimeRange.Add(timeRange.Id, livedata.Count);
                }
            }
        }
        // Recorded after the loop, so the next call compares against the version that was just
        // processed.
        _previousElementId = Element.VersionId;
    }

    /// <summary>
    /// Blazor performs the first render regardless of this value. Later renders go ahead only after
    /// a parameter set that brought a new VersionId.
    /// </summary>
    protected override bool ShouldRender() => _shouldRender;

    /// <summary>
    /// Builds three presets from TimeFramePickerUtils with localized labels. Their ids are 0, 1 and
    /// 3, and these ids are the keys of _liveDataMappingPerTimeRange.
    /// </summary>
    private List<RangePreset> DateRanges()
    {
        var (startDateLast7Days, endDateLast7Days) = TimeFramePickerUtils.GetLast7Days();
        var (startDateLast30Days, endDateLast30Days) = TimeFramePickerUtils.GetLast30Days();
        var (startDateLast365Days, endDateLast365Days) = TimeFramePickerUtils.GetLast365Days();
        return new List<RangePreset>
        {
            new(0,
                Localizer["TimeFramePicker_Preselection_Last_7Days"],
                startDateLast7Days,
                endDateLast7Days),
            new(1,
                Localizer["TimeFramePicker_Preselection_Last_30Days"],
                startDateLast30Days,
                endDateLast30Days),
            new(3,
                Localizer["TimeFramePicker_Preselection_Last_365Days"],
                startDateLast365Days,
                endDateLast365Days)
        };
    }

    private void OpenActionModal(UiElement element)
    {
        // The element action goes out before the visibility action, so the modal already has its
        // element when shown. With a null element only the visibility action is dispatched.
        if (element != null) Dispatcher.Dispatch(new SetActionModalElementAction(element));

        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
    }

    private void OpenSubscriptionModal()
    {
        // The subscription element is copied from the current Element, with ContainerId turned
        // into a string. It is dispatched before the visibility action, as in OpenActionModal.
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
        {
            ContainerId = Element.ContainerId.ToString(),
            Name = Element.Name,
            Type = Element.Type,
            ConsolidatedTypeName = Element.ConsolidatedTypeName
        }));
        
        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }

    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    private void ShowLiveData(bool enabled)
    {
        // Both dispatches are built from the current LiveDataInfo.Value through with-expressions.
        // The first stores ShowLiveData; the second requests a load with IsLiveDataLoading equal
        // to the same flag, so switching off also sends the loading flag as false.
        Dispatcher.Dispatch(new SetLiveDataInfoAction(LiveDataInfo.Value with { ShowLiveData = enabled }));
        Dispatcher.Dispatch(new LoadLiveDataAction(LiveDataInfo.Value with { IsLiveDataLoading = enabled }));
        // Set directly, so the toggle title follows the switch without waiting for a
        // SetLiveDataCountAction.
        _liveDataButtonEnabled = enabled;
    }

    /// <summary>
    /// Sequence numbers are literal constants, as the Blazor diff needs. Loop bodies reuse the same
    /// numbers on each pass, and gaps in the numbering do no harm. Every Open call must be paired
    /// with a Close, down to the root div closed at the end.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "nav");
        builder.AddAttribute(2, "class", "flex");
        builder.AddAttribute(3, "aria-label", "Breadcrumb");
        // The breadcrumb list is emitted only when the root path has entries; otherwise the nav
        // stays empty.
        if (Element.RootPath.Any())
        {
            builder.OpenElement(4, "ol");
            builder.AddAttribute(5, "role", "list");
            builder.AddAttribute(6, "class", "flex items-center space-x-1");
            builder.OpenElement(7, "li");
            builder.OpenElement(8, "div");
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "ml-1 text-sm text-trueGray-400");
            builder.OpenElement(11, "a");
            // The first root-path entry appears as a home icon whose tooltip shows its name, and
            // clicking it navigates to that entry.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => NavigationService.NavigateToElement(Element.RootPath.ElementAt(0))));
            builder.AddAttribute(13, "class", "ml-1 text-sm text-trueGray-400 hover:text-trueGray-500 cursor-pointer");
            builder.OpenComponent<PopperTooltip>(14);
            builder.AddComponentParameter(15, "ForceShow", true);
            builder.AddAttribute(16, "Reference", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddMarkupContent(17, "<i class=\"fas fa-home\"></i>");
            }));
            builder.AddAttribute(18, "ToolTip", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(19, Element.RootPath.ElementAt(0).Name);
            }));
            builder.CloseComponent();
            // Closes the anchor, span, div and list item of the first entry, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Each later entry gets a separator icon before its name.
            foreach (var rootPathElement in Element.RootPath.Skip(1))
            {
                builder.OpenElement(20, "li");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "flex items-center");
                builder.AddMarkupContent(23, "<svg class=\"flex-shrink-0 h-5 w-5 text-trueGray-300\" xmlns=\"http://www.w3.org/2000/svg\" fill=\"currentColor\" viewBox=\"0 0 20 20\" aria-hidden=\"true\"><path d=\"M5.555 17.776l8-16 .894.448-8 16-.894-.448z\"></path></svg>");
                // Entries with an empty ElementId become plain text with no link or tooltip.
                if (rootPathElement.ElementId != Guid.Empty)
                {
                    builder.OpenComponent<PopperTooltip>(24);
                    builder.AddAttribute(25, "Reference", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenElement(26, "a");
                        // The foreach variable is fresh on each pass in C#, so each link's lambda
                        // navigates to its own entry.
                        childBuilder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                            () => NavigationService.NavigateToElement(rootPathElement)));
                        childBuilder.AddAttribute(28, "class", "ml-1 text-sm text-trueGray-400 hover:text-trueGray-500 cursor-pointer");
                        childBuilder.AddContent(29, rootPathElement.Name);
                        childBuilder.CloseElement();
                    }));
                    builder.AddAttribute(30, "ToolTip", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.AddContent(31, rootPathElement.Name);
                    }));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(32, "span");
                    builder.AddAttribute(33, "class", "ml-1 text-sm text-trueGray-400");
                    builder.AddContent(34, rootPathElement.Name);
                    builder.CloseElement();
                }
                // Closes the entry's div and list item.
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the list; the nav itself is closed next whether or not a breadcrumb was
            // drawn.
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "lg:flex mt-4 lg:items-center lg:justify-between");
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "flex-1 min-w-0");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex items-center space-x-4");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "rounded-md w-12 h-12 lg:w-20 lg:h-20 overflow-hidden flex-shrink-0 text-2xl");
        builder.OpenComponent<ImageIcon>(44);
        builder.AddComponentParameter(45, "HoverText", Element.TypeName);
        // The image URL comes from ElementUtils' image cache, built from the navigation service's
        // base URI, company short name and tenant id.
        builder.AddComponentParameter(46, "ImageUrl", ElementUtils.GetFromImageCache(Element, NavigationService.BaseUri,
            NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false), 80, 80));
        builder.AddComponentParameter(47, "TypeId", Element.Type);
        builder.AddComponentParameter(48, "BpmnTypeId", Element.BpmnType);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "grid");
        builder.OpenElement(52, "h1");
        builder.AddAttribute(53, "class", "text-2xl font-bold text-trueGray-800 sm:text-3xl md:text-4xl leading-tight truncate");
        builder.AddContent(54, Element.Name);
        builder.CloseElement();

        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "flex items-center space-x-4");
        builder.OpenComponent<Tag>(58);
        builder.AddComponentParameter(59, "TypeId", Element.Type);
        builder.AddComponentParameter(60, "Color", "blue");
        builder.AddComponentParameter(61, "Title", Element.ConsolidatedTypeName);
        builder.AddComponentParameter(62, "HoverTitle", Element.ConsolidatedTypeName);
        builder.CloseComponent();
        // The validity text, version dropdown and "new" badge appear only when the element has a
        // version history.
        if (Element.VersionHistory.Any())
        {
            builder.OpenElement(63, "p");
            builder.AddAttribute(64, "class", "text-trueGray-400 text-sm");
            builder.AddContent(65, ValidFromUtils.GetElementValidFromDescriptionText(Element.ValidFrom, DateService));
            builder.CloseElement();

            builder.OpenComponent<Dropdown>(67);
            builder.AddComponentParameter(68, "Placement", TooltipPlacement.BottomEnd);
            builder.AddAttribute(69, "Toggle", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(70, "button");
                childBuilder.AddAttribute(71, "type", "button");
                childBuilder.AddAttribute(72, "class", "px-1.5 py-0.5 bg-trueGray-300 text-sm rounded outline-none focus:ring-2 focus:ring-trueGray-200");
                childBuilder.OpenElement(73, "span");
                // The toggle label joins the localized version caption with the current version
                // and state name.
                childBuilder.AddContent(74, Localizer["Journal_Version"].Value);
                childBuilder.AddContent(75, ": ");
                childBuilder.OpenElement(76, "span");
                childBuilder.AddAttribute(77, "class", "font-semibold");
                childBuilder.AddContent(78, Element.Version);
                childBuilder.AddContent(79, " ");
                childBuilder.AddContent(80, Element.StateName);
                childBuilder.CloseElement();
                childBuilder.AddMarkupContent(81, " <i class=\"ml-2 fas fa-chevron-down\"></i>");
                childBuilder.CloseElement();
                childBuilder.CloseElement();
            }));
            builder.AddAttribute(82, "Content", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(83, "ul");
                childBuilder.AddAttribute(84, "class", "text-trueGray-500 text-xs");
                // Each history entry shows its version and state name and navigates to that
                // version on click.
                foreach (var element in Element.VersionHistory)
                {
                    childBuilder.OpenElement(85, "li");
                    childBuilder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => NavigationService.NavigateToElement(element)));
                    childBuilder.AddAttribute(87, "class", "block px-4 py-2 hover:bg-trueGray-100 truncate cursor-pointer");
                    childBuilder.OpenElement(88, "span");
                    childBuilder.AddContent(89, element.Version);
                    childBuilder.AddContent(90, " ");
                    childBuilder.AddContent(91, element.StateName);
                    childBuilder.CloseElement();
                    childBuilder.CloseElement();
                }
                childBuilder.CloseElement();
            }));
            builder.CloseComponent();
            // The badge appears when ValidFromUtils.IsNew accepts the ValidFrom values of all
            // history entries.
            if (ValidFromUtils.IsNew(Element.VersionHistory.Select(x => x.ValidFrom)))
            {
                builder.OpenElement(92, "span");
                builder.AddAttribute(93, "class", "bg-green-500 leading-tight text-white uppercase font-semibold text-xxs px-0.5 py-px translate-x-[-0.175rem] rounded-sm");
                builder.AddContent(94, Localizer["Search_List_New"].Value);
                builder.CloseElement();
            }
        }
        // Closes the name column, the icon-and-name row, the flex-1 wrapper and its parent div.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "class", "flex flex-col md:flex-row justify-between lg:justify-end items-center mt-6 lg:mt-0 lg:ml-4 gap-2 md:gap-4 text-trueGray-400");
        // Needs both the feature flag and the parameter. When _showLiveDataButton is false the
        // block is still emitted but hidden with display: none.
        if (FeatureService.IsActivated("enable-live-data") && IsLiveDataSupported)
        {
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "flex flex-col sm:flex-row sm:items-center justify-between md:justify-start gap-2 w-full");
            builder.AddAttribute(100, "style", _showLiveDataButton ? "" : "display: none;");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "flex items-center gap-1");
            // A spinner sits beside the toggle while global state marks live data as loading.
            if (LiveDataInfo?.Value?.IsLiveDataLoading ?? false)
            {
                builder.AddMarkupContent(103, "<div class=\"w-7 h-7 inline-flex items-center justify-center\"><i class=\"text-trueGray-400 far w-4 h-4 fa-spin fa-spinner-third\"></i></div>");
            }
            builder.OpenComponent<FormToggle>(104);
            // The toggle's value comes from global state rather than _liveDataButtonEnabled, and
            // every change goes through ShowLiveData.
            builder.AddComponentParameter(105, "OnToggle", EventCallback.Factory.Create<bool>(this, value => ShowLiveData(value)));
            builder.AddComponentParameter(106, "Value", LiveDataInfo?.Value?.ShowLiveData ?? false);
            // The title is formatted with the count from LiveDataInfo only while
            // _liveDataButtonEnabled is true, and with 0 otherwise.
            builder.AddComponentParameter(107, "Title", Localizer["Show_Live_Data",
                _liveDataButtonEnabled ? LiveDataInfo?.Value?.LiveDataCount : 0].Value);
            builder.AddComponentParameter(108, "TitlePrefixed", true);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "w-full sm:w-auto");
            // The picker appears only while live data is on and receives the presets and counts
            // prepared in OnParametersSetAsync.
            if (LiveDataInfo?.Value?.ShowLiveData ?? false)
            {
                builder.OpenComponent<TimeFramePicker>(112);
                builder.AddComponentParameter(113, "ElementId", Element.ElementId);
                builder.AddComponentParameter(114, "DateRanges", _liveDataPickerDateRanges);
                builder.AddComponentParameter(115, "LiveDataMappingPerTimeRange", _liveDataMappingPerTimeRange);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "flex justify-between w-full md:w-auto items-center gap-4");
        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "flex space-x-2");
        builder.OpenComponent<PopperTooltip>(120);
        builder.AddComponentParameter(121, "ForceShow", true);
        builder.AddAttribute(122, "Reference", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(123, "button");
            childBuilder.AddAttribute(124, "type", "button");
            childBuilder.AddAttribute(125, "disabled", DisableRequestButton);
            childBuilder.AddAttribute(126, "data-id", "openactionmodal-button");
            childBuilder.AddAttribute(127, "name", Localizer["Home_Action"].Value);
            // The same DisableRequestButton check adds the disabled:opacity-25 class, so the
            // disabled state is also visible.
            childBuilder.AddAttribute(128, "class", (DisableRequestButton ? "disabled:opacity-25" : "") +
                " group relative text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
            childBuilder.AddAttribute(129, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => OpenActionModal(Element.ToUiElement())));
            childBuilder.AddMarkupContent(130, "<i class=\"mt-1 text-trueGray-400 group-hover:text-trueGray-500 transition-all duration-300 fas fa-fw fa-message-pen\"></i>");
            childBuilder.CloseElement();
        }));
        builder.AddAttribute(131, "ToolTip", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(132, Localizer["Journal_SubmitRequest"].Value);
        }));
        builder.CloseComponent();
        // With the subscription flag on, a button opens the subscription modal. Otherwise an
        // ExternalContentButton opens the favorites add-element URL in a modal, enabled as
        // FavoriteService.IsEnabled says.
        if (FeatureService.IsActivated("navigator-enablesubscriptionservice"))
        {
            builder.OpenComponent<PopperTooltip>(133);
            builder.AddComponentParameter(134, "ForceShow", true);
            builder.AddAttribute(135, "Reference", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(136, "button");
                childBuilder.AddAttribute(137, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => OpenSubscriptionModal()));
                childBuilder.AddAttribute(138, "type", "button");
                childBuilder.AddAttribute(139, "disabled", DisableSubscriptionButton);
                childBuilder.AddAttribute(140, "data-id", "opensubscriptionmodal-button");
                childBuilder.AddAttribute(141, "class",
                    "group relative text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400 " +
                    (DisableSubscriptionButton ? "disabled:opacity-25" : ""));
                childBuilder.AddMarkupContent(142, "<i class=\"fas fa-fw fa-eye\"></i>");
                childBuilder.CloseElement();
            }));
            builder.AddAttribute(143, "ToolTip", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(144, Localizer["AddSubscription"].Value);
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<ExternalContentButton>(145);
            builder.AddComponentParameter(146, "DialogMode", DialogContentMode.Modal);
            builder.AddComponentParameter(147, "IconSize", IconSize.Small);
            builder.AddComponentParameter(148, "Icon", "fas fa-fw fa-eye");
            builder.AddComponentParameter(149, "Css", "rounded w-7 h-7 focus:ring-2 hover:bg-trueGray-200 focus:ring-trueGray-400 flex outline-none duration-300");
            builder.AddComponentParameter(150, "ExternalUri", FavoriteService.GetAddElementUrl(Element.ElementId));
            builder.AddComponentParameter(151, "IsEnabled", FavoriteService.IsEnabled());
            builder.CloseComponent();
        }
        // The share-link button is emitted in every case.
        builder.OpenComponent<PopperTooltip>(152);
        builder.AddComponentParameter(153, "ForceShow", true);
        builder.AddAttribute(154, "Reference", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(155, "div");
            childBuilder.AddAttribute(156, "class", "group relative text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
            childBuilder.OpenComponent<ExternalContentButton>(157);
            childBuilder.AddComponentParameter(158, "DialogMode", DialogContentMode.ShareModal);
            childBuilder.AddComponentParameter(159, "IconSize", IconSize.Small);
            childBuilder.AddComponentParameter(160, "Icon", "fas fa-fw fa-link");
            childBuilder.AddComponentParameter(161, "Css", "rounded w-7 h-7 focus:ring-2 hover:bg-trueGray-200 focus:ring-trueGray-400 flex outline-none duration-300");
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
        }));
        builder.AddAttribute(162, "ToolTip", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(163, Localizer["CopyLink"].Value);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        // The parent's Content follows the button row inside the same flex container, and a null
        // fragment adds nothing.
        builder.AddContent(165, Content);
        // Closes the button container, the right-hand column, the main row and finally the root
        // div.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Supplies every localized label in the header from SharedResources.
    /// </summary>
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
}
