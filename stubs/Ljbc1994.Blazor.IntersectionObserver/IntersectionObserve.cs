// Stand-in for Ljbc1994.Blazor.IntersectionObserver: the component that observes its child element.
using Ljbc1994.Blazor.IntersectionObserver.API;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Ljbc1994.Blazor.IntersectionObserver;

/// <summary>
/// Renders its content with a context whose <c>Ref.Current</c> the content captures with @ref,
/// observes that element once it is rendered, and raises <see cref="OnChange"/> each time it
/// enters or leaves the viewport.
/// </summary>
public sealed class IntersectionObserve : ComponentBase, IAsyncDisposable
{
    private readonly IntersectionObserveContext _context = new();
    private DotNetObjectReference<IntersectionObserve> _callback;
    private IJSObjectReference _observer;

    [Inject]
    private IntersectionObserverService Service { get; set; }

    [Parameter]
    public IntersectionObserverOptions Options { get; set; }

    [Parameter]
    public EventCallback<IntersectionObserverEntry> OnChange { get; set; }

    [Parameter]
    public RenderFragment<IntersectionObserveContext> ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) =>
        builder.AddContent(0, ChildContent, _context);

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _callback = DotNetObjectReference.Create(this);
            _observer = await Service.ObserveAsync(_context.Ref.Current, Options ?? new(), _callback);
        }
    }

    /// <summary>Called by the JavaScript module with each change the browser reports.</summary>
    [JSInvokable]
    public Task OnIntersectionChanged(IntersectionObserverEntry entry) => OnChange.InvokeAsync(entry);

    public async ValueTask DisposeAsync()
    {
        if (_observer is not null)
        {
            await _observer.InvokeVoidAsync("disconnect");
            await _observer.DisposeAsync();
        }

        _callback?.Dispose();
    }
}
