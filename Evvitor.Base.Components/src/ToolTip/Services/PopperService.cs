/*
 * Positions floating elements by calling place in the library's popper.js module. The module is
 * imported lazily on first use through this service's own Lazy, separate from JSService's import;
 * disposal releases it if it was imported.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.Base.Components.ToolTip.Services;

/// <summary>
/// <see cref="IPopperService"/> through this library's popper.js module (plain positioning, no Popper.js).
/// </summary>
public class PopperService : IPopperService, IAsyncDisposable
{
    private readonly Lazy<Task<IJSObjectReference>> _module;

    public PopperService(IJSRuntime jsRuntime)
    {
        _module = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Evvitor.Base.Components/popper.js").AsTask());
    }

    public async ValueTask PlaceAsync(ElementReference reference, ElementReference popper, TooltipPlacement placement, double[] offset, PopperStrategy strategy = PopperStrategy.Fixed, bool matchWidth = false)
    {
        var module = await _module.Value;
        // Enums are passed as their names, e.g. "BottomStart" and "Fixed"; a null offset becomes
        // [0, 0].
        await module.InvokeVoidAsync("place", reference, popper, placement.ToString(), offset ?? [0, 0], strategy.ToString(), matchWidth);
    }

    public async ValueTask DisposeAsync()
    {
        // Disposal doesn't import an unused module, and JSDisconnectedException is swallowed
        // because the browser side may already be gone.
        if (_module.IsValueCreated)
        {
            try
            {
                await (await _module.Value).DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
            }
        }
    }
}
