/*
 * Picks the renderer for one detail property by the runtime type of its data provider. Each known
 * provider type maps to one typed component, which receives the provider already cast, the whole
 * display element and the selected filters unchanged. While the display element is null, a
 * localized loading paragraph is shown in its place. A provider whose type matches none of the
 * cases adds nothing to the render tree. The group component renders one of these per visible
 * property, and it may pass a copy of the element whose provider has been limited to fewer items.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;

/// <summary>
/// Component that displays a property based on it's data provider
/// </summary>
[Authorize]
public class DataProviderAwareComponent : ComponentBase
{
    /// <summary>
    /// Supplied by the parent on each render; the type of its DataProvider decides which typed
    /// component is built below.
    /// </summary>
    [Parameter, EditorRequired]
    public DetailUiDisplay UiDisplayElement { get; init; }

    /// <summary>
    /// Not read here except to be forwarded to whichever typed component is chosen; it defaults to
    /// a new instance so children get a non-null value when the parameter is not supplied.
    /// </summary>
    [Parameter, EditorRequired]
    public DetailModalFilterArgs SelectedFilters { get; init; } = new();
    
    [Inject]
    private IDateService DateService { get; set; }
    
    [Inject]
    private INavigationService NavigationService { get; set; }
    
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // A null element means there is nothing to show yet; returning early keeps the switch
        // below from dereferencing it.
        if (UiDisplayElement is null)
        {
            __builder.OpenElement(0, "p");
            __builder.AddContent(1, Localizer["DetailModal_Loading"].Value);
            __builder.CloseElement();
            return;
        }

        // Type patterns are tested top to bottom and the first match wins, so if one provider type
        // derives from another, the more specific case has to come first; with no default branch,
        // an unmatched provider leaves an empty slot.
        switch (UiDisplayElement.DataProvider)
        {
            case BooleanDataProvider booleanProvider:
                // Each branch has its own fixed sequence numbers, which Blazor uses to diff
                // successive renders, so a new case should take fresh numbers after 37 rather than
                // reuse existing ones.
                __builder.OpenComponent<TypedComponents.BooleanPropertyComponent>(2);
                // Parameter names are matched as strings against the child's properties, so
                // renaming a child parameter without updating these strings fails only at runtime.
                __builder.AddComponentParameter(3, "DataProvider", booleanProvider);
                __builder.AddComponentParameter(4, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(5, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case HtmlDataProvider htmlProvider:
                __builder.OpenComponent<TypedComponents.HtmlPropertyComponent>(6);
                __builder.AddComponentParameter(7, "DataProvider", htmlProvider);
                __builder.AddComponentParameter(8, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(9, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case LinksDataProvider linksProvider:
                __builder.OpenComponent<TypedComponents.LinkPropertyComponent>(10);
                __builder.AddComponentParameter(11, "DataProvider", linksProvider);
                __builder.AddComponentParameter(12, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(13, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case MultiLineDataProvider multiLineProvider:
                __builder.OpenComponent<TypedComponents.MultiLinePropertyComponent>(14);
                __builder.AddComponentParameter(15, "DataProvider", multiLineProvider);
                __builder.AddComponentParameter(16, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(17, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case RelatedDataProvider relatedProvider:
                __builder.OpenComponent<TypedComponents.RelatedPropertyComponent>(18);
                __builder.AddComponentParameter(19, "DataProvider", relatedProvider);
                __builder.AddComponentParameter(20, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(21, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case DefaultDataProvider defaultProvider:
                __builder.OpenComponent<TypedComponents.StringPropertyComponent>(22);
                __builder.AddComponentParameter(23, "DataProvider", defaultProvider);
                __builder.AddComponentParameter(24, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(25, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case ImageUrlProvider imageProvider:
                __builder.OpenComponent<TypedComponents.ImagePropertyComponent>(26);
                __builder.AddComponentParameter(27, "DataProvider", imageProvider);
                __builder.AddComponentParameter(28, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(29, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case UsersListDataProvider usersListProvider:
                __builder.OpenComponent<TypedComponents.UsersListPropertyComponent>(30);
                __builder.AddComponentParameter(31, "DataProvider", usersListProvider);
                __builder.AddComponentParameter(32, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(33, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
            case RelatedTagDataProvider relatedTagProvider:
                __builder.OpenComponent<TypedComponents.RelatedTagPropertyComponent>(34);
                __builder.AddComponentParameter(35, "DataProvider", relatedTagProvider);
                __builder.AddComponentParameter(36, "UiDisplay", UiDisplayElement);
                __builder.AddComponentParameter(37, "SelectedFilters", SelectedFilters);
                __builder.CloseComponent();
                break;
        }
    }
}
