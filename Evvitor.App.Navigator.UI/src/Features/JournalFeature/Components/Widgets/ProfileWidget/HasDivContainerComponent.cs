/*
 * Wraps its child content in a div that carries the given Id and Class, and cascades itself to
 * descendants so they can read HasContent. After the first render, it passes that Id to a
 * JavaScript function named hasContent and stores the returned bool.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.JSInterop;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class HasDivContainerComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    [Parameter]
    public RenderFragment ChildContent { get; set; }
    
    /// <summary>
    /// Not a parameter; within this class it is set only from the JavaScript result, and it stays
    /// false until that call returns.
    /// </summary>
    public bool HasContent { get; set; }
    
    [Parameter]
    public string Id { get; init; } = null!;

    [Parameter]
    public string Class { get; init; } = null!;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Runs only after the first render because the div with this Id exists in the page
            // only from then on. StateHasChanged then renders again so that cascading consumers
            // see the new value.
            var value = await JsRuntime.InvokeAsync<bool>("hasContent", Id);

            HasContent = value;
            StateHasChanged();
        }

        await base.OnAfterRenderAsync(firstRender);
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<HasDivContainerComponent>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "id", Id);
            __builder2.AddAttribute(5, "class", Class);
            __builder2.AddContent(6, ChildContent);
            __builder2.CloseElement();
        }));
        builder.CloseComponent();
    }
}
