/*
 * Wraps ChildContent in a div with a per-instance random id. On initialization it passes that id
 * and a .NET object reference to the script function outsideClickHandler.addEvent. Script code
 * holding the reference can call InvokeClickOutside, which forwards to OnClickOutside if that is
 * set. Dispose releases the reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.Service.Profile.UI.Components.Resources;

namespace Evvitor.Service.Profile.UI.Components.Shared;

public class OutsideHandleContainer : ComponentBase, IDisposable
{
    private DotNetObjectReference<OutsideHandleContainer>? _objRef;
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    [Parameter]
    public Action? OnClickOutside { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject] 
    private IJSRuntime JSRuntime { get; set; } = default!;
    
    /// <summary>
    /// A fresh GUID per instance keeps ids distinct when several containers share a page.
    /// BuildRenderTree and the script registration both read this same value.
    /// </summary>
    private string Id { get; set; } = Guid.NewGuid().ToString();

    [JSInvokable]
    public void InvokeClickOutside()
    {
        OnClickOutside?.Invoke();
    }

    protected override Task OnInitializedAsync()
    {
        _objRef = DotNetObjectReference.Create(this);
        JSRuntime.InvokeAsync<object>("outsideClickHandler.addEvent", Id, _objRef).AsTask();
        return base.OnInitializedAsync();
    }

    public void Dispose()
    {
        _objRef?.Dispose();
        _objRef = null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Id);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
