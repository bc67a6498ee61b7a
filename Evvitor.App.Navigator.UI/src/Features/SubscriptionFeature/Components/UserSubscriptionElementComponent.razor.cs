/*
 * Renders one subscription row by building the Blazor render tree by hand, with no Razor markup.
 * The row shows an icon, the name with a tooltip, a details button, a date and version line, a
 * type tag, the author and responsible names, an optional delete button and an attachment list.
 * Most clicks are handed to the parent through EventCallback parameters: the name click sends
 * VersionId, the details button sends VersionId parsed as a Guid, and delete sends ContainerId.
 * Only attachment links are opened here, through the navigation service. GetVersionString builds
 * the grey summary line from ValidFrom, ReleasedOn and Version on every render.
 */
using System.Text;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.Lists;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

/// <summary>
/// Subscription must be set before the first render, and its Author, Responsible and Attachments
/// are dereferenced without null checks, so a null in any of them throws while rendering.
/// </summary>
[Authorize]
public class UserSubscriptionElementComponent : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public EventCallback<string> DeleteSubscription { get; init; }

    [Parameter]
    public EventCallback<string> OnNavigateToSubscription { get; init; }

    [Parameter]
    public EventCallback<Guid> OnOpenDetailsModal { get; init; }

    [Parameter]
    public bool ShowDeleteOption { get; init; }

    [Parameter]
    public SubscriptionElement Subscription { get; init; }

    /// <summary>
    /// Prefixes the version with "v", so "3" becomes "v3"; a null, empty or whitespace version
    /// gives an empty string, which GetVersionString reads as "no version part".
    /// </summary>
    private string GetVersionNumberAsString()
    {
        if (string.IsNullOrWhiteSpace(Subscription.Version))
        {
            return string.Empty;
        }

        return $"v{Subscription.Version}";
    }

    private string GetVersionString()
    {
        // Each date part is either empty or its label followed by the short date of the value
        // returned by DateService.ToStorageTime; the .Value assumes that call gives a non-null
        // result for a non-null date. The label is read from the static SharedResources property,
        // not from the injected Localizer.
        var validFromString = Subscription.ValidFrom is null
            ? string.Empty
            : $"{SharedResources.UserSubscriptionElement_ValidFrom} {DateService.ToStorageTime(Subscription.ValidFrom).Value.ToShortDateString()}";

        var releasedOnString = Subscription.ReleasedOn is null
            ? string.Empty
            : $"{SharedResources.UserSubscriptionElement_ReleasedOn} {DateService.ToStorageTime(Subscription.ReleasedOn).Value.ToShortDateString()}";

        var versionString = GetVersionNumberAsString();

        // All 4 cases
        var returnBuilder = new StringBuilder();

        // Joins the two date parts: with both present the result is "<valid from> (<released
        // on>)", with one present only that one is used, and with neither the builder stays empty.
        if (!string.IsNullOrWhiteSpace(validFromString)
            && !string.IsNullOrWhiteSpace(releasedOnString))
        {
            returnBuilder.Append(validFromString);
            returnBuilder.Append(" (");
            returnBuilder.Append(releasedOnString);
            returnBuilder.Append(')');
        }
        else if (!string.IsNullOrWhiteSpace(validFromString))
        {
            returnBuilder.Append(validFromString);
        }
        else if (!string.IsNullOrWhiteSpace(releasedOnString))
        {
            returnBuilder.Append(releasedOnString);
        }

        // The version is appended last and gets the " | " separator only when a date part precedes
        // it, so both dates with version 3 give "<valid from> (<released on>) | v3", while no
        // dates give just "v3".
        if (!string.IsNullOrWhiteSpace(versionString))
        {
            if (returnBuilder.Length > 0)
            {
                returnBuilder.Append(" | ");
            }

            returnBuilder.Append(versionString);
        }

        return returnBuilder.ToString();
    }

    /// <summary>
    /// Used as AttachmentList's OnClickItem; blank URLs are ignored, so clicking an item without a
    /// link does nothing.
    /// </summary>
    private async Task OnNavigateToUrl(string url)
    {
        if (!string.IsNullOrWhiteSpace(url))
        {
            await NavigationService.NavigateToExternal(url, true);
        }
    }

    private async Task OpenDetailsModal()
    {
        // Guid.Parse throws if VersionId is null or not a valid GUID string, and in that case the
        // callback is never invoked.
        await OnOpenDetailsModal.InvokeAsync(Guid.Parse(Subscription.VersionId));
    }

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position so the renderer can match
    /// frames between renders; gaps such as 11, 26 and 32 do no harm, but a number must not be
    /// reused or derived at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group w-full grid grid-flow-col gap-2 sm:gap-4 md:grid-cols-12 items-center bg-white rounded-lg p-1 pr-4");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-center gap-2 md:col-span-8 lg:col-span-5 overflow-hidden");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "rounded w-10 h-10 overflow-hidden mr-2 flex-shrink-0");
        builder.OpenComponent<ImageIcon>(6);
        builder.AddComponentParameter(7, "HoverText", Subscription.TypeName);
        // The image URL comes from ElementUtils' cache using the app base URI, company short name
        // and tenant and is requested at 80 by 80; the explicit cast throws at runtime if the
        // subscription does not implement IHasImageInformation.
        builder.AddComponentParameter(8, "ImageUrl", ElementUtils.GetFromImageCache(
            (IHasImageInformation)Subscription,
            NavigationService.BaseUri,
            NavigationService.GetCompanyShortName(),
            NavigationService.GetTenantId(false),
            80,
            80));
        builder.AddComponentParameter(9, "TypeId", Subscription.Type);
        builder.AddComponentParameter(10, "BpmnTypeId", Subscription.BpmnType);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex flex-col overflow-hidden");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "whitespace-nowrap flex items-center");
        builder.OpenComponent<PopperTooltip>(16);
        builder.AddComponentParameter(17, "ReferenceClasses", "truncate");
        // The Reference fragment is what the tooltip wraps: a truncated name that, when clicked,
        // passes VersionId as a string to the parent. The ToolTip fragment repeats the full name
        // so a cut-off name can still be read.
        builder.AddAttribute(18, "Reference", new RenderFragment(referenceBuilder =>
        {
            referenceBuilder.OpenElement(19, "p");
            referenceBuilder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => OnNavigateToSubscription.InvokeAsync(Subscription.VersionId)));
            referenceBuilder.AddAttribute(21, "data-id", "SubscriptionName");
            referenceBuilder.AddAttribute(22, "class", "font-semibold truncate cursor-pointer hover:underline");
            referenceBuilder.AddContent(23, Subscription.Name);
            referenceBuilder.CloseElement();
        }));
        builder.AddAttribute(24, "ToolTip", new RenderFragment(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(25, Subscription.Name);
        }));
        builder.CloseComponent();

        builder.OpenElement(27, "button");
        builder.AddAttribute(28, "data-id", "detail-modal-button");
        // Because of lg:group-hover:inline-flex this button shows only on large screens while the
        // row is hovered; clicking it goes through OpenDetailsModal and therefore through
        // Guid.Parse.
        builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDetailsModal));
        builder.AddAttribute(30, "class", "btn btn--white btn--tiny ml-2 hidden lg:group-hover:inline-flex");
        builder.AddContent(31, Localizer["UserSubscriptionElement_DetailsButton"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(33, "span");
        builder.AddAttribute(34, "data-id", "subscriptions-versionstring");
        builder.AddAttribute(35, "class", "truncate text-xs text-trueGray-400");
        // Recomputed on each render, so changed dates or version show up once the parent
        // re-renders with new data.
        builder.AddContent(36, GetVersionString());
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "grid md:col-span-4 lg:col-span-6 lg:col-start-7 md:grid-cols-2 lg:grid-cols-8 gap-2 items-center");

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "hidden sm:flex sm:justify-end md:justify-start lg:col-span-3");
        // The consolidated type name is used both as the visible title and as the hover title,
        // because the tag is truncated.
        builder.OpenComponent<Tag>(42);
        builder.AddComponentParameter(43, "TypeId", Subscription.Type);
        builder.AddComponentParameter(44, "Title", Subscription.ConsolidatedTypeName);
        builder.AddComponentParameter(45, "HoverTitle", Subscription.ConsolidatedTypeName);
        builder.AddComponentParameter(46, "Color", "blue");
        builder.AddComponentParameter(47, "ClassesOuter", "truncate block");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "hidden lg:grid grid-cols-2 gap-2 lg:col-span-4");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "flex flex-col");
        builder.OpenComponent<PopperTooltip>(53);
        builder.AddAttribute(54, "Reference", new RenderFragment(referenceBuilder =>
        {
            referenceBuilder.OpenElement(55, "p");
            referenceBuilder.AddAttribute(56, "data-id", "AuthorName");
            referenceBuilder.AddAttribute(57, "class", "text-sm text-trueGray-600 truncate");
            // Author and responsible names follow the same pattern of a truncated name, a tooltip
            // holding the full name and a small localized caption underneath.
            referenceBuilder.AddContent(58, Subscription.Author.Name);
            referenceBuilder.CloseElement();
        }));
        builder.AddAttribute(59, "ToolTip", new RenderFragment(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(60, Subscription.Author.Name);
        }));
        builder.CloseComponent();
        builder.OpenElement(62, "p");
        builder.AddAttribute(63, "class", "text-xs text-trueGray-400");
        builder.AddContent(64, Localizer["UserSubscriptionElement_Author"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "flex flex-col");
        builder.OpenComponent<PopperTooltip>(68);
        builder.AddAttribute(69, "Reference", new RenderFragment(referenceBuilder =>
        {
            referenceBuilder.OpenElement(70, "p");
            referenceBuilder.AddAttribute(71, "data-id", "ResponsibleName");
            referenceBuilder.AddAttribute(72, "class", "text-sm text-trueGray-600 truncate");
            referenceBuilder.AddContent(73, Subscription.Responsible.Name);
            referenceBuilder.CloseElement();
        }));
        builder.AddAttribute(74, "ToolTip", new RenderFragment(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(75, Subscription.Responsible.Name);
        }));
        builder.CloseComponent();
        builder.OpenElement(77, "p");
        builder.AddAttribute(78, "class", "text-xs text-trueGray-400");
        builder.AddContent(79, Localizer["UserSubscriptionElement_Responsible"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "flex flex-shrink-0 gap-2 items-center justify-end lg:col-span-1");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "hidden md:flex md:items-center md:gap-1");

        // The delete button is emitted only when ShowDeleteOption is true. Its tooltip uses
        // ForceShow, and the click passes ContainerId rather than VersionId, so the parent removes
        // the container and not a single version.
        if (ShowDeleteOption)
        {
            builder.OpenComponent<PopperTooltip>(85);
            builder.AddComponentParameter(86, "ForceShow", true);
            builder.AddAttribute(87, "Reference", new RenderFragment(referenceBuilder =>
            {
                referenceBuilder.OpenElement(88, "button");
                referenceBuilder.AddAttribute(89, "data-id", "DeleteSubscriptionButton");
                referenceBuilder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => DeleteSubscription.InvokeAsync(Subscription.ContainerId)));
                referenceBuilder.AddAttribute(91, "class", "relative rounded hidden items-center justify-center w-7 h-7 cursor-pointer outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400 transition-all duration-300 lg:group-hover:inline-flex");
                referenceBuilder.AddMarkupContent(92, "<i class=\"mt-0.5 text-red-600 fas fa-fw fa-trash\"></i>");
                referenceBuilder.CloseElement();
            }));
            builder.AddAttribute(93, "ToolTip", new RenderFragment(toolTipBuilder =>
            {
                toolTipBuilder.AddContent(94, Localizer["Subscription_Remove"].Value);
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<AttachmentList>(95);
        // Attachments are turned into the list's item form by ListAttachments, and item clicks are
        // routed to OnNavigateToUrl.
        builder.AddComponentParameter(96, "Attachments", Subscription.Attachments.ListAttachments());
        builder.AddComponentParameter(97, "OnClickItem", EventCallback.Factory.Create<string>(this, OnNavigateToUrl));
        builder.CloseComponent();
        // These four closes end the icon and action wrapper, the action column, the right-hand
        // grid and the root row, in that order; every OpenElement and OpenComponent above must be
        // matched by a close or the render tree is malformed.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
