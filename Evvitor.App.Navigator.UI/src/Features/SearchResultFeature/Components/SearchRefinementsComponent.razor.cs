/*
 * Builds the search-results block by writing render-tree frames directly instead of using Razor
 * markup. A localized heading always appears. A chip with the current term and a close button
 * appears only when a term is set. The parent supplies both the term and the reset handler.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Components;

/// <summary>
/// Renders the results heading and, while a search term is applied, the term with a button that resets it.
/// </summary>
[Authorize]
public class SearchRefinementsComponent : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter]
    public string? CurrentSearchTerm { get; set; }

    [Parameter]
    public EventCallback OnResetSearch { get; set; }

    /// <summary>
    /// Whitespace-only terms count as no term, so "  " hides the chip while "a" shows it.
    /// </summary>
    private bool IsSearchTermApplied => !string.IsNullOrWhiteSpace(CurrentSearchTerm);

    /// <summary>
    /// Sequence numbers must stay fixed per call site so the diff can match elements across
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Every OpenElement needs a matching CloseElement, or later frames end up nested in the
        // wrong parent.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-search-refinements block mb-4");

        builder.OpenElement(2, "h1");
        builder.AddAttribute(3, "class", "text-trueGray-800 font-bold text-lg");
        // Text comes from the shared resource key, so it follows the current UI culture.
        builder.AddContent(4, Localizer["SearchRefinements_SearchResults"].Value);
        builder.CloseElement();

        if (IsSearchTermApplied)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "sy-search-refinement inline-flex items-center mt-2 space-x-1 bg-trueGray-200 rounded px-2 py-1 text-sm text-trueGray-600");
            builder.OpenElement(7, "span");
            // AddContent HTML-encodes the term, so a term like "<b>" shows as literal characters.
            builder.AddContent(8, CurrentSearchTerm);
            builder.CloseElement();
            builder.OpenElement(9, "button");
            // Without type="button", the button would submit any enclosing form.
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "onclick", OnResetSearch);
            // The button has no text, only this fixed icon markup, emitted unencoded.
            builder.AddMarkupContent(12, "<i class=\"text-trueGray-400 fas fa-times\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
