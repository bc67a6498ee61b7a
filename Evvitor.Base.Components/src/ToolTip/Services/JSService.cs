/*
 * Answers truncation queries by calling isTruncated in the library's popper.js module. The module
 * is imported lazily on the first call and reused afterwards; disposal releases it if it was
 * imported.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evvitor.Base.Components.ToolTip.Services;

/// <summary>
/// <see cref="IJSService"/> through this library's popper.js module.
/// </summary>
public class JSService : IJSService, IAsyncDisposable
{
    private readonly Lazy<Task<IJSObjectReference>> _module;

    public JSService(IJSRuntime jsRuntime)
    {
        _module = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Evvitor.Base.Components/popper.js").AsTask());
    }

    public async ValueTask<bool> IsTruncatedAsync(ElementReference element)
    {
        var module = await _module.Value;
        return await module.InvokeAsync<bool>("isTruncated", element);
    }

    public async ValueTask DisposeAsync()
    {
        // Skips disposal if no query ever ran, so disposing never starts an import; a disconnected
        // circuit is ignored.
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
