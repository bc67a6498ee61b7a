/*
 * Renders the selected element's info line: its ID on the left when it has one, and a type tag on
 * the right.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeaderElementInfobar : ComponentBase
{    
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// The currently selected element
    /// </summary>
    [Parameter, EditorRequired]
    public IFullDetailElement SelectedElement { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null, empty or whitespace-only Id drops the whole span, label included, leaving only
        // the tag. SelectedElement itself must be non-null because its members are read directly.
        if (!string.IsNullOrWhiteSpace(SelectedElement.Id))
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "float-left text-xs text-trueGray-500 truncate");
            builder.AddContent(2, "ID: ");
            builder.AddContent(3, SelectedElement.Id);
            builder.CloseElement();
        }

        // The tag is always rendered and uses ConsolidatedTypeName as both visible title and hover
        // text. Its float-right pairs with the span's float-left to put the two on opposite sides.
        builder.OpenComponent<Tag>(4);
        builder.AddComponentParameter(5, "TypeId", SelectedElement.Type);
        builder.AddComponentParameter(6, "Title", SelectedElement.ConsolidatedTypeName);
        builder.AddComponentParameter(7, "HoverTitle", SelectedElement.ConsolidatedTypeName);
        builder.AddComponentParameter(8, "ClassesOuter", "float-right");
        builder.CloseComponent();
    }
}
