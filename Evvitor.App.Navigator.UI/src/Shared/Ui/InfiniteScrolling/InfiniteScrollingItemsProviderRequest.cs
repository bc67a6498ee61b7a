using System.Threading;

namespace Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;

/// <summary>
/// Represents a request from the <see cref="InfiniteScrolling"/> component for
/// one or more items to be displayed.
/// </summary>
public sealed class InfiniteScrollingItemsProviderRequest
{
    /// <summary>
    /// Constructs an instance of <see cref="InfiniteScrollingItemsProviderRequest"/>.
    /// </summary>
    /// <param name="startIndex">The zero-based index of the first item to be supplied.</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    public InfiniteScrollingItemsProviderRequest(int startIndex, CancellationToken cancellationToken)
    {
        // Both values are fixed at construction. For example, StartIndex 40 asks for items
        // starting at the forty-first, and the token signals when the component no longer needs
        // them.
        CancellationToken = cancellationToken;
        StartIndex = startIndex;
    }

    /// <summary>
    /// Gets a cancellation token for the request.
    /// If the request is cancelled, this token will transition to <see cref="CancellationToken.IsCancellationRequested"/>.
    /// </summary>
    public CancellationToken CancellationToken { get; }

    /// <summary>
    /// Gets the zero-based index of the first item to be supplied.
    /// </summary>
    public int StartIndex { get; }
}
