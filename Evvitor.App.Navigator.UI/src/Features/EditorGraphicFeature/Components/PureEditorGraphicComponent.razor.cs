/*
 * Renders the editor SVG of a loaded graphic element. Whenever parameters are set, it fetches the
 * markup through the search API by the element's search document key, and it keeps the previous
 * markup when the call fails or returns no content. Clicking an object whose id parses as a Guid
 * loads that element and navigates to it. Any other id is ignored.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Refit;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.EditorGraphicFeature.Components;

[Authorize]
public partial class PureEditorGraphicComponent
{
    [Parameter]
    public string CompanyId { get; init; }
    [Parameter]
    public GraphicElement Element { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    
    [Inject]
    private IGraphicService GraphicService { get; init; }
    [Inject]
    private ISearchApi SearchApi { get; init; }
    [Inject]
    private INavigationService NavigationService { get; init; }
    /// <summary>
    /// Only assigned after a successful response with content.
    /// </summary>
    private string SvgMarkup { get; set; }
    
    internal async Task OnObjectClickedAsync(string id)
    {
        if (!Guid.TryParse(id, out var parsedElementId))
        {
            return;
        }

        var element = await GraphicService.GetGraphicElement(parsedElementId, TenantId, CompanyId);
        await NavigationService.NavigateToElement(element);
    }

    protected override async Task OnParametersSetAsync()
    {
        // Nothing is requested until the parent passes a loaded element (its empty placeholder has no key).
        if (Element?.SearchDocumentKey == null)
        {
            return;
        }

        var response = await SearchApi.GetEditorGraphicAsync(CompanyId, TenantId, Element.SearchDocumentKey);

        // This early return also skips the base OnParametersSetAsync call.
        if (!response.IsSuccessStatusCode || response.Content == null)
        {
            return;
        }

        SvgMarkup = response.Content;

        await base.OnParametersSetAsync();
    }
}
