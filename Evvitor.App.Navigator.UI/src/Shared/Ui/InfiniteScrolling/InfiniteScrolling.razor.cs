using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Ljbc1994.Blazor.IntersectionObserver.API;
using Microsoft.AspNetCore.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;

/// <summary>
/// A list that asks ItemsProvider for the next page whenever its end scrolls into view, until the
/// provider's TotalCount is reached or a page comes back empty.
/// </summary>
public partial class InfiniteScrolling<T> : ComponentBase, IDisposable
{
    private readonly List<T> _items = [];
    private CancellationTokenSource _cancellation = new();
    private bool _loading;
    private bool _exhausted;
    private int _totalCount = -1;

    [Parameter] public ItemsProviderRequestDelegate<T> ItemsProvider { get; init; } = default!;

    [Parameter] public RenderFragment<T> ItemTemplate { get; init; } = default!;

    [Parameter] public RenderFragment? LoadingTemplate { get; init; }

    private bool HasMore => !_exhausted && (_totalCount < 0 || _items.Count < _totalCount);

    /// <summary>
    /// Drops the loaded items and starts again from the first one, e.g. after the filter changed.
    /// </summary>
    public async Task ClearItems()
    {
        _cancellation.Cancel();
        _cancellation.Dispose();
        _cancellation = new();
        _items.Clear();
        _totalCount = -1;
        _exhausted = false;
        _loading = false;
        await LoadMoreAsync();
    }

    public void Dispose()
    {
        _cancellation.Cancel();
        _cancellation.Dispose();
    }

    protected override Task OnInitializedAsync() => LoadMoreAsync();

    private async Task OnSentinelChange(IntersectionObserverEntry entry)
    {
        if (entry.IsIntersecting)
        {
            await LoadMoreAsync();
        }
    }

    private async Task LoadMoreAsync()
    {
        if (_loading || !HasMore)
        {
            return;
        }

        _loading = true;
        StateHasChanged();
        var token = _cancellation.Token;
        ValueCollection<T> page = await ItemsProvider(new InfiniteScrollingItemsProviderRequest(_items.Count, token));
        if (token.IsCancellationRequested)
        {
            return;
        }

        _items.AddRange(page.Values);
        _totalCount = page.TotalCount;
        _exhausted = page.Values.IsEmpty;
        _loading = false;
        StateHasChanged();
    }
}
