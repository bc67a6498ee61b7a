/*
 * Renders one string property in a detail modal as a definition-list row: a name with its
 * description as a tooltip, and the value in collapsible text. The value is fetched from
 * DataProvider with the current SelectedFilters each time it is read. The name and the value are
 * both HTML-encoded. Unless the filters are default, matches of the search text are highlighted by
 * ReturnHighlightedText, and the name is then emitted as markup.
 */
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
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

[Authorize]
public class StringPropertyComponent : ComponentBase
{
    /// <summary>
    /// Any null along the chain yields a null description.
    /// </summary>
    private string Description => UiDisplay?.Property?.Description;

    /// <summary>
    /// Default filters give the encoded name with no highlighting. Otherwise a non-null name is
    /// encoded and highlighted against the encoded search text, and a null name stays null. A null
    /// SelectedFilters counts as not default.
    /// </summary>
    private string DisplayName => (SelectedFilters?.IsDefault ?? false) ? WebUtility.HtmlEncode(UiDisplay?.Property?.DisplayName) : UiDisplay?.Property?.DisplayName is { } displayName ? Utils.Utils.ReturnHighlightedText(WebUtility.HtmlEncode(displayName), WebUtility.HtmlEncode(SelectedFilters?.SearchText)) : null;

    private string Value
    {
        get
        {
            // The provider gets the current filters, so the value can differ as the filters
            // change.
            string value = DataProvider.GetValue(SelectedFilters);

            if (SelectedFilters?.IsDefault ?? false)
                return WebUtility.HtmlEncode(value);

            // A null value stays null. Otherwise matches of the search text are highlighted,
            // unless the filters are default. The value is encoded like the name.
            return value == null ? null : Utils.Utils.ReturnHighlightedText(WebUtility.HtmlEncode(value), WebUtility.HtmlEncode(SelectedFilters?.SearchText));
        }
    }

    [Parameter, EditorRequired] public DefaultDataProvider DataProvider { get; init; }
    [Parameter, EditorRequired] public DetailModalFilterArgs SelectedFilters { get; init; }
    [Parameter, EditorRequired] public IDetailUiInformation UiDisplay { get; init; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "py-2.5 sm:grid sm:grid-cols-3 sm:gap-4");

        // The name row is left out when the property name matches its group name.
        if (!UiDisplay.PropertyNameMatchesGroupName)
        {
            builder.OpenComponent<PopperTooltip>(2);
            builder.AddComponentParameter(3, "ForceShow", UiDisplay.ShowDescriptionAsTooltip);
            builder.AddComponentParameter(4, "Reference", (RenderFragment)(reference =>
            {
                reference.OpenElement(5, "dt");
                reference.AddAttribute(6, "class", "text-trueGray-700 font-medium text-tiny leading-tight");
                // The MarkupString cast stops Blazor from encoding again. That is why DisplayName
                // is encoded before highlighting.
                reference.AddContent(7, (MarkupString)DisplayName);
                reference.CloseElement();
            }));
            // The description is added as plain content, which Blazor encodes.
            builder.AddComponentParameter(8, "ToolTip", (RenderFragment)(toolTip => toolTip.AddContent(9, Description)));
            builder.CloseComponent();
        }

        builder.OpenElement(10, "dd");
        builder.AddAttribute(11, "class", "prose mt-1 sm:mt-0 sm:col-span-2 overflow-hidden text-tiny max-w-none leading-tight");
        builder.OpenComponent<CollapsibleText>(12);
        builder.AddComponentParameter(13, "Text", Value);
        // ForceExpand is true whenever the filters are not default. That is the same case in which
        // the value is highlighted.
        builder.AddComponentParameter(14, "ForceExpand", (bool?)!SelectedFilters.IsDefault);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
