/*
 * Fluxor reducers, each turning one detail modal action into a new DetailModalState through a
 * with-copy of the current state. Closing the modal and clearing all states both discard the
 * current state for a fresh default one, which also drops the callback, filters and selection.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;

public static class DetailModalReducers
{
  [ReducerMethod]
  public static DetailModalState OnCloseDetailsModalAction(DetailModalState state, CloseDetailsModalAction action) =>
    new();

  /// <summary>
  /// Drops all filter selections at once.
  /// </summary>
  [ReducerMethod]
  public static DetailModalState OnResetDetailModalFilterArgsAction(DetailModalState state,
    ResetDetailModalFilterArgsAction action) =>
    state with
    {
      SelectedFilters = ImmutableDictionary<string, Models.DetailModalFilterArgs>.Empty
    };

  /// <summary>
  /// A null list from the action becomes an empty list, so AvailableElements is never null.
  /// </summary>
  [ReducerMethod]
  public static DetailModalState OnSetAvailableElementsActions(DetailModalState state, SetAvailableElementsActions action) =>
    state with
    {
      AvailableElements = action.AvailableElements?.ToImmutableList() ?? []
    };

  /// <summary>
  /// SetItem adds the filter args for a new category name or replaces those of an existing one, and
  /// other categories keep theirs.
  /// </summary>
  [ReducerMethod]
  public static DetailModalState OnSetDetailModalFilterArgsAction(DetailModalState state,
    SetDetailModalFilterArgsAction action) =>
    state with
    {
      SelectedFilters = state.SelectedFilters.SetItem(action.CategoryName, action.FilterArgs)
    };

  [ReducerMethod]
  public static DetailModalState OnSetDetailModalSettingsAction(DetailModalState state,
    SetDetailModalSettingsAction action) =>
    state with { DetailModalSettings = action.DetailModalSettings };

  [ReducerMethod]
  public static DetailModalState OnSetDetailModalVisibilityAction(DetailModalState state, SetDetailModalVisibilityAction action) =>
    state with { IsVisible = action.IsVisible };

  [ReducerMethod]
  public static DetailModalState OnSetDetailsModalCallbackAction(DetailModalState state, SetDetailsModalCallbackAction action) =>
    state with { OnElementSelected = action.OnElementSelected };

  [ReducerMethod]
  public static DetailModalState OnSetIsLoadingAction(DetailModalState state, SetIsLoadingAction action) =>
    state with
    {
      IsLoading = action.IsLoading
    };

  /// <summary>
  /// Elements may be null, which is how the selection effect clears history while a new element
  /// loads.
  /// </summary>
  [ReducerMethod]
  public static DetailModalState OnSetReleaseHistoryElementsAction(DetailModalState state, SetReleaseHistoryElementsAction action)
  {
    return state with
    {
      ReleaseHistoryElements = action.Elements
    };
  }

  /// <summary>
  /// Element is null when loading failed; null display data is stored as an empty list.
  /// </summary>
  [ReducerMethod]
  public static DetailModalState OnSetSelectedDetailElementAction(DetailModalState state,
    SetSelectedDetailElementAction action) =>
    state with
    {
      SelectedElement = action.Element,
      DisplayData = action.DisplayData ?? []
    };

  [ReducerMethod]
  public static DetailModalState ResetState(DetailModalState state, ClearAllStatesAction action) => new();
}
