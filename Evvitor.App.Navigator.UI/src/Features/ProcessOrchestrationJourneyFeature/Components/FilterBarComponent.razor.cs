/*
 * Renders the filter bar above the matrix on the orchestration page: a free-text search box, three
 * labelled dropdowns, a clear-filters control and a collapse button, laid out as a column that
 * turns into a row from the lg breakpoint. The component takes no parameters and holds no state of
 * its own, so each render emits the same tree.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.ProcessOrchestrationJourneyFeature.Components;

[Authorize]
public class FilterBarComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    /// <summary>
    /// The outer div carries the responsive layout; the inner flex-1 div takes the remaining width
    /// and holds all the controls.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-search-menu mb-2 flex flex-col space-y-2 lg:flex-row lg:space-y-0 lg:space-x-1 lg:items-center lg:justify-between");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-1 flex flex-col space-y-1 md:flex-row md:space-x-1 md:space-y-0 md:items-center");

        builder.OpenComponent<TextFilter>(4);
        builder.AddComponentParameter(5, "Placeholder", "Search (Add * for more results)…");
        builder.CloseComponent();

        builder.AddMarkupContent(6, "\r\n        ");
        // Each call builds a fresh fragment that is added as one content frame, so the numbering
        // inside it never clashes with this method's numbers.
        builder.AddContent(7, FilterDropdown("Status"));
        builder.AddMarkupContent(8, "\r\n        ");
        builder.AddContent(9, FilterDropdown("User"));
        builder.AddMarkupContent(10, "\r\n        ");
        builder.AddContent(11, FilterDropdown("Actions"));
        builder.AddMarkupContent(12, "\r\n        ");

        builder.OpenComponent<ClearFilters>(13);
        builder.CloseComponent();

        builder.AddMarkupContent(14, "\r\n        ");
        // The collapse button is a single static markup frame; Blazor compares it as one whole
        // string and never diffs inside it.
        builder.AddMarkupContent(15, "<button type=\"button\" class=\"btn\"><i class=\"fas fa-lg fa-arrows-to-line\"></i>\r\n            <span class=\"leading-[1.2]\">\r\n                Collapse all\r\n            </span></button>");

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds a Dropdown with placement BottomStart; Toggle and Content go through AddAttribute,
    /// which on a component sets parameters. The toggle is a white full-width button showing the
    /// label, and the content is an empty padded panel.
    /// </summary>
    private static RenderFragment FilterDropdown(string label) => builder =>
    {
        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, "Placement", TooltipPlacement.BottomStart);
        builder.AddAttribute(2, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(0, $"<button type=\"button\" class=\"w-full btn btn--white whitespace-nowrap\"><span>{label}</span></button>")));
        builder.AddAttribute(3, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(0, "<div class=\"px-4 py-3 space-y-3 w-full max-w-sm\"></div>")));
        builder.CloseComponent();
    };
}
