/*
 * Renders the detail modal as a fixed full-screen dialog with an optional click-to-close backdrop
 * and a panel whose position and width come from DetailModalSettings. The panel shows one of three
 * things: skeleton placeholders while IsLoading is true, DetailsHeader followed by DetailsBody
 * when an element is selected, or a localized not-found message with its own close button. The
 * component holds no state of its own and renders only from its parameters. Closing and switching
 * elements dispatch Fluxor actions instead of changing anything locally; a switch dispatches the
 * selection first and then a filter reset.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;

[Authorize]
public class FullDetailComponent : ComponentBase
{
    /// <summary>
    /// Skeleton shown in place of the header while loading. It is inserted as raw markup, so it
    /// must stay well-formed HTML.
    /// </summary>
    private const string LoadingHeaderMarkup =
        "<div data-id=\"loading-animation\" class=\"mb-4\"><div class=\"flex items-start space-x-2 justify-between\"><div class=\"w-12 h-12 flex-shrink-0 rounded-md bg-trueGray-200 animate-pulse\"></div>\r\n                        <div class=\"w-full flex flex-col space-y-2 overflow-hidden flex-shrink\"><div class=\"w-3/4 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/2 flex items-center space-x-2\"><div class=\"w-1/2 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                                <div class=\"w-1/2 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div></div></div></div>\r\n                    <div class=\"mt-4 w-full h-12 bg-trueGray-200 rounded-md animate-pulse\"></div></div>";

    /// <summary>
    /// Skeleton for the body area, added right after the header skeleton in the loading branch.
    /// </summary>
    private const string LoadingBodyMarkup =
        "<div class=\"relativ overflow-y-auto overscroll-contain h-full scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-white scrollbar-thumb-rounded-full scrollbar-track-rounded-full\"><div class=\"pb-4 flex flex-col min-h-full\"><div class=\"flex mb-8 space-x-2 justify-between\"><div class=\"w-1/3 h-16 rounded-md bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/3 h-16 rounded-md bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/3 h-16 rounded-md bg-trueGray-200 animate-pulse\"></div></div>\r\n                        <div class=\"flex justify-between space-x-2 mb-4 w-full\"><div class=\"w-1/4 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/4 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/4 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-1/4 h-5 rounded-full bg-trueGray-200 animate-pulse\"></div></div>\r\n                        <div class=\"w-full h-36 rounded-md bg-trueGray-200 mb-2 animate-pulse\"></div>\r\n                        <div class=\"space-y-1\"><div class=\"w-full h-3 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-full h-3 rounded-full bg-trueGray-200 animate-pulse\"></div>\r\n                            <div class=\"w-2/3 h-3 rounded-full bg-trueGray-200 animate-pulse\"></div></div></div></div>";

    /// <summary>
    /// Emitted after the dialog on every render, whichever branch ran. It caps the width of tags
    /// inside the journal slideover.
    /// </summary>
    private const string StyleMarkup =
        "<style>\r\n    .sy-journal-graphic-slideover .sy-tag {\r\n        max-width: 100px !important;\r\n    }\r\n</style>";

    /// <summary>
    /// Handed unchanged to DetailsHeader, which pages through it and finds the current position by
    /// ElementId.
    /// </summary>
    [Parameter] [EditorRequired] public ImmutableList<IDetailElement> AvailableElements { get; init; } =
        ImmutableList<IDetailElement>.Empty;

    /// <summary>
    /// Checked before SelectedElement, so the skeleton wins even when an element is already set.
    /// </summary>
    [Parameter] public bool IsLoading { get; init; }

    /// <summary>
    /// Used when the parent passes no settings. The three flags below read straight from it.
    /// </summary>
    [Parameter]
    public DetailModalSettings DetailModalSettings { get; init; } = new DetailModalSettings(true, true, false);

    /// <summary>
    /// With IsLoading false, a null value here selects the not-found branch.
    /// </summary>
    [Parameter] [EditorRequired] public IFullDetailElement? SelectedElement { get; init; }

    /// <summary>
    /// Forwarded to DetailsBody under the name "Categories".
    /// </summary>
    [Parameter]
    [EditorRequired]
    public ImmutableList<DetailUiDisplay> DisplayData { get; init; } = ImmutableList<DetailUiDisplay>.Empty;

    [Parameter]
    [EditorRequired]
    public IImmutableList<ReleaseHistoryElement> ReleaseHistoryElements { get; init; } =
        ImmutableList<ReleaseHistoryElement>.Empty;

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Resources.SharedResources> Localizer { get; set; } =
        null!;

    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    private bool BackdropEnabled => DetailModalSettings.BackdropEnabled;
    private bool DialogCentered => DetailModalSettings.DialogCentered;
    private bool FullscreenOptimized => DetailModalSettings.FullscreenOptimized;

    /// <summary>
    /// The single close path for the backdrop, the header, the body and the not-found button.
    /// Closing only dispatches; the modal goes away only through whatever state the store feeds
    /// back.
    /// </summary>
    private void OnClose()
    {
        Dispatcher.Dispatch(new CloseDetailsModalAction());
    }

    /// <summary>
    /// Selection is dispatched by ElementId with a true flag, then the filter arguments are reset,
    /// always in this order on every header navigation or dropdown pick.
    /// </summary>
    private void SelectElement(IDetailElement element)
    {
        Dispatcher.Dispatch(new SelectFullDetailElementAction(element.ElementId, true));
        Dispatcher.Dispatch(new ResetDetailModalFilterArgsAction());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A side panel leaves the overlay click-through, so the page beneath stays usable and only
        // the panel (pointer-events-auto) takes clicks. A centered dialog lets the overlay catch
        // pointer events.
        var overlayClass = DialogCentered ? "" : "pointer-events-none";
        // FullscreenOptimized matters only when the dialog is not centered. For example, centered
        // false and optimized true gives "justify-end pt-[8rem] lg:pt-[4.5rem] pb-4 h-screen".
        // Centered true ignores the flag entirely.
        var positionClass = DialogCentered
            ? "justify-center py-14 min-h-screen pointer-events-none"
            : FullscreenOptimized
                ? "justify-end pt-[8rem] lg:pt-[4.5rem] pb-4 h-screen"
                : "justify-end pt-[4.5rem] pb-4 h-screen";
        // A centered dialog gets breakpoint-based max widths. A side panel fills the screen
        // height.
        var panelClass = DialogCentered
            ? "sm:max-w-lg md:max-w-2xl lg:max-w-3xl my-8 pointer-events-auto"
            : "sm:max-w-md h-full";

        // Each sequence number is a constant tied to its call site. Blazor's diffing matches
        // frames by these numbers, so they must stay unique and unchanged across renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fixed inset-0 overflow-y-auto overscroll-contain z-50 " + overlayClass);
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");

        // Without the backdrop there is nothing outside the panel to click, so closing relies on
        // the buttons inside.
        if (BackdropEnabled)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "data-id", "detailmodal-close");
            builder.AddAttribute(7, "class", "fixed inset-0 bg-black bg-opacity-40 transition-opacity pointer-events-auto");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
            builder.CloseElement();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "relative flex items-start px-4 " + positionClass);
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class",
            "relative bg-white flex flex-col rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transition-all w-full sm:p-6 pointer-events-auto " +
            panelClass);

        // The loading check comes first, so a stale SelectedElement is never shown while new data
        // loads.
        if (IsLoading)
        {
            builder.AddMarkupContent(13, LoadingHeaderMarkup);
            builder.AddMarkupContent(14, LoadingBodyMarkup);
        }
        else if (SelectedElement != null)
        {
            builder.OpenComponent<DetailsHeader>(15);
            builder.AddComponentParameter(16, nameof(DetailsHeader.SelectedElement), SelectedElement);
            builder.AddComponentParameter(17, nameof(DetailsHeader.OnClose), EventCallback.Factory.Create(this, OnClose));
            builder.AddComponentParameter(18, nameof(DetailsHeader.AvailableElements), AvailableElements);
            builder.AddComponentParameter(19, nameof(DetailsHeader.OnElementSelected),
                EventCallback.Factory.Create<IDetailElement>(this, SelectElement));
            builder.CloseComponent();
            // Whitespace between header and body, kept so the spacing matches the template markup.
            builder.AddMarkupContent(20, "\r\n                ");
            builder.OpenComponent<DetailsBody>(21);
            // These parameters are matched by string name. They must equal DetailsBody's property
            // names exactly, because a mismatch only fails at runtime.
            builder.AddComponentParameter(22, "Categories", DisplayData);
            builder.AddComponentParameter(23, "Element", SelectedElement);
            builder.AddComponentParameter(24, "DialogCentered", DialogCentered);
            builder.AddComponentParameter(25, "OnClose", EventCallback.Factory.Create(this, OnClose));
            builder.AddComponentParameter(26, "ReleaseHistoryElements", ReleaseHistoryElements);
            builder.CloseComponent();
        }
        else
        {
            // Not-found view. The button is closed inside it, and the three remaining closes at
            // the end of this branch close the heading wrapper, the flex row and this container.
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "data-id", "element-not-found");
            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "data-id", "detailmodal-close");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "class",
                "absolute top-2 right-2 ml-auto flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
            builder.AddMarkupContent(34, "<i class=\"fas fa-times text-trueGray-400\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n                    ");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "flex items-start space-x-2 justify-between");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "w-full overflow-hidden flex-shrink");
            builder.OpenElement(40, "h2");
            builder.AddAttribute(41, "class", "leading-tight font-bold text-lg text-trueGray-800 truncate");
            // The error text goes through HtmlLocalizationHelper.Html with this resource key
            // instead of being added as a plain string.
            builder.AddContent(42, HtmlLocalizationHelper.Html(Localizer, "DetailModal_ErrorMessage"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the panel, the positioning wrapper and the dialog root, in that order. They must
        // balance the three opens made before the branch.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\r\n");
        // The style block sits outside the dialog root as a sibling element.
        builder.AddMarkupContent(44, StyleMarkup);
    }
}
