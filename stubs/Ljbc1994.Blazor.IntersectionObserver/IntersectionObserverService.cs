// Stand-in for Ljbc1994.Blazor.IntersectionObserver: starts browser observers through the shipped module.
using Ljbc1994.Blazor.IntersectionObserver.API;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Ljbc1994.Blazor.IntersectionObserver;

/// <summary>
/// Loads the library's JavaScript module once per scope and starts one browser IntersectionObserver
/// per observed element; the returned observer reference is disconnected by its owner.
/// </summary>
internal sealed class IntersectionObserverService(IJSRuntime jsRuntime)
{
    private Task<IJSObjectReference> _module;

    public async Task<IJSObjectReference> ObserveAsync<T>(ElementReference element,
        IntersectionObserverOptions options, DotNetObjectReference<T> callback) where T : class
    {
        _module ??= jsRuntime.InvokeAsync<IJSObjectReference>("import",
            "./_content/Ljbc1994.Blazor.IntersectionObserver/intersection-observer.js").AsTask();
        IJSObjectReference module = await _module;
        return await module.InvokeAsync<IJSObjectReference>("observe", element, options, callback);
    }
}
