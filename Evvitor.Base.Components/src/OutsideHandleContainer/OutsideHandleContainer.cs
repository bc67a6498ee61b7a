using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Evvitor.Base.Components;

/// <summary>
/// Wraps content in a div and calls OnClickOutside when the browser reports a click outside it.
/// </summary>
public class OutsideHandleContainer : ComponentBase, IAsyncDisposable
{
    [Parameter] public RenderFragment ChildContent { get; set; }
    /// <summary>
    /// A plain Action, not an EventCallback, so the parent must call StateHasChanged itself if the
    /// click should redraw.
    /// </summary>
    [Parameter] public Action OnClickOutside { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    private ElementReference _container;
    private IJSObjectReference _module;
    private DotNetObjectReference<OutsideHandleContainer> _reference;

    [JSInvokable]
    public void InvokeClickOutside() => OnClickOutside?.Invoke();

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Evvitor.Base.Components/outside.js");
            _reference = DotNetObjectReference.Create(this);
            await _module.InvokeVoidAsync("addEvent", _container, _reference);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, r => _container = r);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }

    public async ValueTask DisposeAsync()
    {
        try
        {
            if (_module != null)
            {
                await _module.InvokeVoidAsync("removeEvent", _container);
                await _module.DisposeAsync();
            }
        }
        catch (JSDisconnectedException)
        {
        }
        _reference?.Dispose();
    }
}
