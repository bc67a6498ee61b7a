/*
 * Renders a property holding a list of users in a detail modal. A label row with a description
 * tooltip comes first, then one row per RelatedElementRef from DataProvider. Each user row shows
 * an initials badge and the truncated name, with the full name as a tooltip. The label is encoded
 * and highlighted in the same way as in the string property component. User names are added as
 * plain text without highlighting. Both the badge and the name carry data-id attributes built from
 * the user's ContainerId.
 */
using System.Collections.Generic;
using System.Net;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

[Authorize]
public class UsersListPropertyComponent : ComponentBase
{
    private string Description => UiDisplay?.Property?.Description;

    /// <summary>
    /// Default filters give the encoded display name. Otherwise a non-null name is encoded and
    /// highlighted against the encoded search text, and a null name gives null. A null
    /// SelectedFilters counts as not default.
    /// </summary>
    private string Property => (SelectedFilters?.IsDefault ?? false) ? WebUtility.HtmlEncode(UiDisplay?.Property?.DisplayName) : UiDisplay?.Property?.DisplayName is { } displayName ? Utils.Utils.ReturnHighlightedText(WebUtility.HtmlEncode(displayName), WebUtility.HtmlEncode(SelectedFilters?.SearchText)) : null;

    /// <summary>
    /// The provider is called each time Value is read. The render reads it once, in the foreach.
    /// </summary>
    private IEnumerable<RelatedElementRef> Value => DataProvider.GetValue(SelectedFilters);

    [Parameter, EditorRequired] public UsersListDataProvider DataProvider { get; init; }
    [Parameter, EditorRequired] public DetailModalFilterArgs SelectedFilters { get; set; }
    [Parameter, EditorRequired] public IDetailUiInformation UiDisplay { get; set; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// This delegates to UserUtils, so the initials rules live there.
    /// </summary>
    private static string GetUserInitials(string name)
    {
        return UserUtils.GetUserInitials(name);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center space-x-2 mt-3 mb-1");
        // Unlike the string property component, the label is always rendered, whatever the group
        // name.
        builder.OpenComponent<PopperTooltip>(2);
        builder.AddComponentParameter(3, "ForceShow", UiDisplay.ShowDescriptionAsTooltip);
        builder.AddComponentParameter(4, "Reference", (RenderFragment)(reference =>
        {
            reference.OpenElement(5, "span");
            reference.AddAttribute(6, "class", "text-trueGray-400 font-medium text-sm flex-shrink-0");
            // The MarkupString cast keeps the highlight markup. The name was encoded before
            // highlighting.
            reference.AddContent(7, (MarkupString)Property);
            reference.CloseElement();
        }));
        builder.AddComponentParameter(8, "ToolTip", (RenderFragment)(toolTip => toolTip.AddContent(9, Description)));
        builder.CloseComponent();
        // The label's div closes here, so the user rows that follow are its siblings, not its
        // children.
        builder.CloseElement();

        // Rows have no key and reuse the same sequence numbers on every pass. Blazor therefore
        // matches them to earlier rows by position.
        foreach (RelatedElementRef user in Value)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "px-1.5 -mx-1.5 py-1.5 transition-all hover:bg-trueGray-100 rounded-md group");
            builder.OpenElement(12, "dd");
            builder.AddAttribute(13, "class", "group flex gap-8 items-center text-tiny leading-tight");
            builder.OpenComponent<PopperTooltip>(14);
            // The truncate class lets a long name be cut off inside the row.
            builder.AddComponentParameter(15, "ReferenceClasses", "truncate");
            builder.AddComponentParameter(16, "Reference", (RenderFragment)(reference =>
            {
                reference.OpenElement(17, "div");
                reference.AddAttribute(18, "class", "flex flex-1 items-center gap-1 overflow-hidden");

                reference.OpenElement(19, "div");
                // For ContainerId "42" the attribute is "user-initials-42". A null user or id
                // leaves just the "user-initials-" prefix, because concatenating null adds an
                // empty string.
                reference.AddAttribute(20, "data-id", "user-initials-" + user?.ContainerId);
                reference.AddAttribute(21, "class", "flex items-center justify-center flex-shrink-0 rounded-full text-xs font-semibold p-1 w-7 h-7 bg-trueGray-200 overflow-hidden");
                reference.AddContent(22, GetUserInitials(user?.Name));
                reference.CloseElement();

                reference.OpenElement(24, "div");
                reference.AddAttribute(25, "class", "overflow-hidden");
                reference.OpenElement(26, "p");
                reference.AddAttribute(27, "data-id", "user-name-" + user?.ContainerId);
                reference.AddAttribute(28, "class", "truncate");
                // The name is added as text and Blazor encodes it. No search highlighting is
                // applied here.
                reference.AddContent(29, user?.Name);
                reference.CloseElement();
                reference.CloseElement();

                reference.CloseElement();
            }));
            // The tooltip shows the full name, which the row itself may truncate.
            builder.AddComponentParameter(30, "ToolTip", (RenderFragment)(toolTip => toolTip.AddContent(31, user?.Name)));
            builder.CloseComponent();
            builder.CloseElement();
            // This closes the dd and then the row's div, leaving the builder at the level where
            // the next user row starts.
            builder.CloseElement();
        }
    }
}
