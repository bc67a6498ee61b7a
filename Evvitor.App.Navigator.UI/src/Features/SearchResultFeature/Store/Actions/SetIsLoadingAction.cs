/*
 * Loading-flag message; the flag is passed straight to the LoadingActionBase constructor.
 */
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetIsLoadingAction(bool IsLoading) :LoadingActionBase(IsLoading);
