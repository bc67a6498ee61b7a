/*
 * Renders a set of top-bar navigation buttons in two forms that share the same parameters. One is
 * a row of labelled buttons shown only at 2xl widths ("hidden 2xl:flex"). The other is a dropdown
 * menu whose toggle hides itself at 2xl ("2xl:hidden"), so only one form is visible at a given
 * screen width. BuildRenderTree writes the row directly and gives the dropdown the
 * RenderMenuToggle and RenderMenuContent fragments. Feature flags choose which buttons each form
 * shows, ScopeFilterCount feeds every FilterCounter badge, and clicks go either to
 * OnClickPersonalSettings or to NavigationService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components.ToolTip.Popper;
using Fluxor;
using Evvitor.App.Navigator.UI.Resources;

namespace Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;

[Authorize]
public class TopBarButtonComponent : ComponentBase
{
    /// <summary>
    /// A 3px bar held above view by translate-y-[-3px] that slides into place through group-hover,
    /// so it depends on the enclosing button carrying the "group" class that TopBarButtonClass
    /// supplies.
    /// </summary>
    private const string HoverBarMarkup =
        "<div class=\"w-full h-[3px] transition-all duration-300 bg-trueGray-400 translate-y-[-3px] group-hover:translate-y-0\"></div>";

    private const string TopBarIconSpanClass =
        "flex-shrink-0 relative w-6 h-6 translate-y-px flex items-center justify-center transition duration-300";

    private const string MenuItemClass =
        "relative w-full rounded group flex items-center gap-2 cursor-pointer p-1 transition-all outline-none hover:bg-trueGray-100 focus:ring-2 focus:ring-trueGray-400";

    private const string MenuIconSpanClass =
        "flex-shrink-0 relative w-12 h-12 flex items-center justify-center rounded bg-trueGray-200 group-hover:bg-blue-600 transition duration-300";

    /// <summary>
    /// The badge uses absolute offsets, so it is placed at the corner of the nearest "relative"
    /// parent, which is the icon span or toggle button it is rendered into.
    /// </summary>
    private const string FilterCounterCss =
        "absolute -top-1 -right-1.5 w-3.5 h-3.5 rounded-full bg-blue-600 text-white font-medium text-[0.6rem] inline-flex items-center text-center justify-center";

    [Inject]
    private IDateService DateService { get; set; } = default!;
    [Inject]
    private INavigationService NavigationService { get; set; } = default!;
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Only the menu's subscriptions link reads this URL, while the row's flyout reads
    /// FavoriteServiceFlyoutUrl, so each form checks its own URL to decide whether that entry
    /// appears.
    /// </summary>
    [Parameter]
    public string FavoriteServiceBaseUrl { get; init; } = string.Empty;
    [Parameter]
    public string FavoriteServiceFlyoutUrl { get; init; } = string.Empty;
    [Parameter]
    public bool IsActionCenterEnabled { get; init; }
    [Parameter]
    public bool IsRequestManagementEnabled { get; init; }
    [Parameter]
    public bool IsSubscriptionServiceEnabled { get; init; }
    /// <summary>
    /// Both "My filters" buttons, in the row and in the menu, invoke this callback.
    /// </summary>
    [Parameter]
    public EventCallback OnClickPersonalSettings { get; init; }
    /// <summary>
    /// Passed unchanged to each of the three FilterCounter instances: the row button, the menu
    /// toggle and the menu item.
    /// </summary>
    [Parameter]
    public int ScopeFilterCount { get; init; }

    /// <summary>
    /// Sequence numbers are literals, and each conditional branch has its own numbers, so the diff
    /// can match frames between renders when a flag changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "hidden 2xl:flex items-center gap-0.5");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "data-id", "PersonalSettingsButton");
        builder.AddAttribute(5, "class", TopBarButtonClass("w-16"));
        // Adapts the parameterless parent callback to the MouseEventArgs type that the onclick
        // attribute is given.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickPersonalSettings));
        builder.AddMarkupContent(7, HoverBarMarkup);
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", TopBarIconSpanClass);
        builder.AddMarkupContent(10, "<i class=\"text-trueGray-500 fas fa-fw fa-sliders-up\"></i>");
        // Rendered inside the relative icon span so the badge sits on the icon's corner.
        RenderFilterCounter(builder, 11);
        builder.CloseElement();
        RenderTopBarLabel(builder, 12, "TopBar_MyFilters");
        builder.CloseElement();

        // If the subscription service is enabled, a plain button navigates inside the app.
        // Otherwise a non-blank flyout URL gives a dropdown that embeds it. If the flag is false
        // and the URL is blank or whitespace, nothing is rendered.
        if (!string.IsNullOrWhiteSpace(FavoriteServiceFlyoutUrl) || IsSubscriptionServiceEnabled)
        {
            if (IsSubscriptionServiceEnabled)
            {
                RenderTopBarButton(builder, 13, "SubscriptionServiceButton", "w-20",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToSubscriptions()),
                    "fas fa-fw fa-eye", "TopBar_Subscriptions");
            }
            else
            {
                builder.OpenComponent<Evvitor.Base.Components.Dropdown>(14);
                // The method groups are cast to RenderFragment and passed to the dropdown as
                // content, so they run when the dropdown renders them and not here.
                builder.AddAttribute(15, "Toggle", (RenderFragment)RenderFavoriteToggle);
                builder.AddAttribute(16, "Content", (RenderFragment)RenderFavoriteFlyout);
                builder.CloseComponent();
            }
        }

        if (IsRequestManagementEnabled)
        {
            RenderTopBarButton(builder, 17, "NavigationButton", "w-16",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToActivities()),
                "fas fa-fw fa-clipboard-list", "TopBar_Requests");
        }

        if (IsActionCenterEnabled)
        {
            RenderTopBarButton(builder, 18, "ActionCenterButton", "w-16",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToActionCenter()),
                "fas fa-solid fa-list-check", "TopBar_Actions");
        }

        builder.CloseElement();

        // The menu dropdown sits outside the row div, so the row's "hidden" class does not hide
        // it. Its visibility at 2xl is controlled by the toggle's own "2xl:hidden".
        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(19);
        builder.AddComponentParameter(20, "HideOnClick", true);
        builder.AddComponentParameter(21, "Placement", TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(22, "WrapperClasses", "shadow-2xl border border-trueGray-200");
        builder.AddAttribute(23, "Toggle", (RenderFragment)RenderMenuToggle);
        builder.AddAttribute(24, "Content", (RenderFragment)RenderMenuContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Width differs per button (w-16 or w-20). The "group" class drives the hover bar, and
    /// justify-between keeps the bar at the top and the label at the bottom.
    /// </summary>
    private static string TopBarButtonClass(string width) =>
        $"relative {width} h-[3.25rem] pb-px group flex flex-col items-center justify-between gap-0.5 cursor-pointer transition-all duration-300 outline-none hover:bg-trueGray-100";

    /// <summary>
    /// The icon class is interpolated into raw markup, which AddMarkupContent does not encode, and
    /// every caller passes a literal class string.
    /// </summary>
    private static string TopBarIconMarkup(string iconClass) =>
        $"<span class=\"{TopBarIconSpanClass}\"><i class=\"text-trueGray-500 {iconClass}\"></i></span>";

    private static string MenuIconMarkup(string iconClass) =>
        $"<span class=\"{MenuIconSpanClass}\"><i class=\"text-blue-600 group-hover:text-white transition-colors {iconClass}\"></i></span>";

    /// <summary>
    /// OpenRegion gives the helper its own sequence space, so its inner 0..2 never collide with the
    /// caller's numbers. The same helper is called with outer sequences 11, 3 and 9.
    /// </summary>
    private void RenderFilterCounter(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FilterCounter>(0);
        builder.AddComponentParameter(1, "Count", ScopeFilterCount);
        builder.AddComponentParameter(2, "Css", FilterCounterCss);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shares the region pattern with RenderFilterCounter and is reused by every row button,
    /// including the favorite toggle.
    /// </summary>
    private void RenderTopBarLabel(RenderTreeBuilder builder, int sequence, string resourceKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center overflow-hidden");
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-xs text-trueGray-500 font-medium truncate");
        builder.AddContent(4, Localizer[resourceKey].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Has the same layout as the filters button but emits the icon as static markup and has no
    /// counter. The outer sequence identifies each call site: 13, 17 and 18.
    /// </summary>
    private void RenderTopBarButton(RenderTreeBuilder builder, int sequence, string dataId, string width,
        EventCallback<MouseEventArgs> onClick, string iconClass, string resourceKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "data-id", dataId);
        builder.AddAttribute(3, "class", TopBarButtonClass(width));
        builder.AddAttribute(4, "onclick", onClick);
        builder.AddMarkupContent(5, HoverBarMarkup);
        builder.AddMarkupContent(6, TopBarIconMarkup(iconClass));
        RenderTopBarLabel(builder, 7, resourceKey);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Matches the subscription button's width, eye icon and label, so the row looks the same
    /// whichever branch of the subscriptions check is taken.
    /// </summary>
    private void RenderFavoriteToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-id", "FavoriteServiceButton");
        builder.AddAttribute(2, "rel", "noopener noreferrer");
        builder.AddAttribute(3, "class", TopBarButtonClass("w-20"));
        builder.AddMarkupContent(4, HoverBarMarkup);
        builder.AddMarkupContent(5, TopBarIconMarkup("fas fa-fw fa-eye"));
        RenderTopBarLabel(builder, 6, "TopBar_Subscriptions");
        builder.CloseElement();
    }

    /// <summary>
    /// The fixed 350x730 wrapper sets the space that the embedded IframeContent occupies inside the
    /// dropdown.
    /// </summary>
    private void RenderFavoriteFlyout(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "width:350px;height:730px");
        builder.OpenComponent<IframeContent>(2);
        builder.AddComponentParameter(3, "ExternalUri", FavoriteServiceFlyoutUrl);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the filter count on the compact toggle, so the count stays visible when the row is
    /// hidden.
    /// </summary>
    private void RenderMenuToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "data-id", "ToggleButton");
        builder.AddAttribute(2, "class", "relative 2xl:hidden w-9 h-9 my-1.5 rounded bg-trueGray-200 text-blue-600 transition duration-300 hover:bg-trueGray-300 focus:ring-2 focus:ring-inset focus:ring-trueGray-400");
        RenderFilterCounter(builder, 3);
        builder.AddMarkupContent(4, "<i class=\"fas fa-layer-group\"></i>");
        builder.CloseElement();
    }

    /// <summary>
    /// Reads two resources per item: the key and the key plus "_Subtext". For example,
    /// "TopBar_Requests" also reads "TopBar_Requests_Subtext", so both entries are needed in
    /// SharedResources.
    /// </summary>
    private void RenderMenuLabel(RenderTreeBuilder builder, int sequence, string resourceKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-left overflow-hidden");
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-sm text-trueGray-800 font-semibold truncate");
        builder.AddContent(4, Localizer[resourceKey].Value);
        builder.CloseElement();
        builder.OpenElement(5, "p");
        builder.AddAttribute(6, "class", "text-xs text-trueGray-500 truncate");
        builder.AddContent(7, Localizer[resourceKey + "_Subtext"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderMenuButton(RenderTreeBuilder builder, int sequence, string dataId,
        EventCallback<MouseEventArgs> onClick, string iconClass, string resourceKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "data-id", dataId);
        builder.AddAttribute(3, "class", MenuItemClass);
        builder.AddAttribute(4, "onclick", onClick);
        builder.AddMarkupContent(5, MenuIconMarkup(iconClass));
        RenderMenuLabel(builder, 6, resourceKey);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Lists the same entries in the same order as the row: filters, subscriptions, requests and
    /// actions, each gated by the same flags except the subscriptions URL check.
    /// </summary>
    private void RenderMenuContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "px-1 max-w-xs");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "class", MenuItemClass);
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickPersonalSettings));
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", MenuIconSpanClass);
        builder.AddMarkupContent(8, "<i class=\"text-blue-600 group-hover:text-white transition-colors fas fa-fw fa-sliders-up\"></i>");
        // The counter is placed in the relative icon span, as in the row button.
        RenderFilterCounter(builder, 9);
        builder.CloseElement();
        RenderMenuLabel(builder, 10, "TopBar_MyFilters");
        builder.CloseElement();

        // An anchor is used in both cases. With the subscription service enabled it navigates
        // through onclick. Otherwise href opens FavoriteServiceBaseUrl, and target and rel apply
        // either way. Sequences 12 and 13 keep the two branches apart.
        if (!string.IsNullOrWhiteSpace(FavoriteServiceBaseUrl) || IsSubscriptionServiceEnabled)
        {
            builder.OpenElement(11, "a");
            if (IsSubscriptionServiceEnabled)
            {
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToSubscriptions()));
            }
            else
            {
                builder.AddAttribute(13, "href", FavoriteServiceBaseUrl);
            }
            builder.AddAttribute(14, "target", "_blank");
            builder.AddAttribute(15, "rel", "noopener noreferrer");
            builder.AddAttribute(16, "class", MenuItemClass);
            builder.AddMarkupContent(17, MenuIconMarkup("fas fa-fw fa-eye"));
            RenderMenuLabel(builder, 18, "TopBar_Subscriptions");
            builder.CloseElement();
        }

        if (IsRequestManagementEnabled)
        {
            // The data-id values differ from the row's ("NavigationButton" and
            // "ActionCenterButton"), so the two copies can be told apart in the DOM.
            RenderMenuButton(builder, 19, "NavigationDropdownButton",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToActivities()),
                "fas fa-fw fa-clipboard-list", "TopBar_Requests");
        }

        if (IsActionCenterEnabled)
        {
            RenderMenuButton(builder, 20, "ActionCenterDropdownButton",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToActionCenter()),
                "fas fa-solid fa-list-check", "TopBar_Actions");
        }

        builder.CloseElement();
    }
}
