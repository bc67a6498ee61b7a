namespace Evvitor.App.Navigator.UI.Extensions
{
    using System;

    using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
    using Evvitor.App.Navigator.UI.Models;

    using Fluxor;

    /// <summary>
    /// Loading scope to use.
    /// </summary>
    public sealed class LoadingScope : IDisposable
    {
        /// <summary>
        /// The dispatcher is kept so the reset action can be sent on dispose.
        /// </summary>
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// The reset action is built once in the constructor, so the action type dispatched on
        /// dispose always matches the one dispatched at start.
        /// </summary>
        private readonly object _resetAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingScope"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        public LoadingScope(IDispatcher dispatcher)
            : this(dispatcher, new SetIsLoadingAction(true))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingScope"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="loadingAction">The action to do when loading.</param>
        public LoadingScope(IDispatcher dispatcher, LoadingActionBase loadingAction)
        {
            _dispatcher = dispatcher;
            // IsLoading is forced to true here whatever the passed action held, and the copy made
            // next forces it to false; use the scope in a using block so the reset is sent even
            // when the work throws.
            _dispatcher.Dispatch(loadingAction with { IsLoading = true });
            _resetAction = loadingAction with { IsLoading = false };
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Each Dispose call dispatches the reset again, since nothing records an earlier
            // dispose.
            _dispatcher.Dispatch(_resetAction);
        }
    }
}
