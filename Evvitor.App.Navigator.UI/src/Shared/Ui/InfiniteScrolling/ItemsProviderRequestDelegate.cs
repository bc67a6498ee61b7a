/*
 * Async callback type that turns an infinite-scrolling request into a ValueCollection of items.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;

public delegate Task<ValueCollection<T>> ItemsProviderRequestDelegate<T>(InfiniteScrollingItemsProviderRequest request);
