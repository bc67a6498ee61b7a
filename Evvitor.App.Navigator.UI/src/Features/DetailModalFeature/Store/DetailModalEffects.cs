/*
 * Fluxor effects that drive the detail modal. Opening dispatches the selection, available
 * elements, callback, visibility and settings. Selecting an element loads the element and its view
 * configuration through IDetailsService, builds ordered display rows and stores them in state. The
 * rows come from walking allowed categories, non-denied groups and their properties, asking the
 * provider factory for one data provider per property. Release history is cleared first and
 * fetched afterwards by a separate action.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.Extensions.Logging;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;

public class DetailModalEffects
{
  private readonly IDetailDataProviderFactory _detailDataProviderFactory;
  private readonly IState<DetailModalState> _detailModalState;
  private readonly IDetailsService _detailService;
  private readonly IState<GlobalState> _globalState;
  private readonly ILogger<DetailModalEffects> _logger;

  public DetailModalEffects(IDetailsService detailService, IState<DetailModalState> detailModalState,
    IState<GlobalState> globalState, ILogger<DetailModalEffects> logger, IDetailDataProviderFactory detailDataProviderFactory)
  {
    _detailModalState = detailModalState;
    _detailService = detailService;
    _globalState = globalState;
    _logger = logger;
    _detailDataProviderFactory = detailDataProviderFactory;
  }

  /// <summary>
  /// Categories in the allow list sort by their position in it, and any others get int.MaxValue and
  /// go last in their incoming order because OrderBy is stable; with list [B, A] and input [A, C,
  /// B] the result is B, A, C.
  /// </summary>
  private static List<ICategory> OrderCategories(IEnumerable<ICategory> categories,
    DetailsModal detailsModalConfiguration) =>
    categories.OrderBy(x => detailsModalConfiguration.OrderedCategoryAllowList.Contains(x.Name)
      ? detailsModalConfiguration.OrderedCategoryAllowList.IndexOf(x.Name)
      : int.MaxValue).ToList();

  /// <summary>
  /// A group sorts by the smallest Order of its properties, so a group with orders 5 and 2 (key 2)
  /// comes before a group with only 3.
  /// </summary>
  private static List<IGroup> OrderGroups(IEnumerable<IGroup> groups) =>
    groups.OrderBy(g => g.Properties.Min(p => p.Order)).ToList();

  private static List<IProperty> OrderProperties(IEnumerable<IProperty> properties) =>
    properties.OrderBy(p => p.Order).ToList();

  [EffectMethod]
  public async Task OnLoadReleaseHistoryElementsAction(LoadReleaseHistoryElementsAction action, IDispatcher dispatcher)
  {
    // The reducer replaces any previous history list with this result.
    var releaseHistory = await _detailService.GetReleaseHistoryElements(action.ContainerId);
    dispatcher.Dispatch(new SetReleaseHistoryElementsAction(releaseHistory));
  }

  #region OpenDetailElementAction

  [EffectMethod]
  public Task OnOpenDetailElementAction(OpenDetailModalAction action,
    IDispatcher dispatcher)
  {
    // Passes false, so opening the modal never invokes the selection callback.
    dispatcher.Dispatch(new SelectFullDetailElementAction(action.ElementId, false));
    dispatcher.Dispatch(new SetAvailableElementsActions(action.AvailableElements));
    dispatcher.Dispatch(new SetDetailsModalCallbackAction(action.SetElementAction));
    dispatcher.Dispatch(new SetDetailModalVisibilityAction(true));
    // Without settings from the caller, the defaults of a fresh DetailModalState are used.
    dispatcher.Dispatch(new SetDetailModalSettingsAction(action.DetailModalSettings ??
                                                         new DetailModalSettings(true, true, false)));

    return Task.CompletedTask;
  }

  #endregion

  #region SelectFullDetailElementAction

  [EffectMethod]
  public async Task OnSelectFullDetailElementAction(SelectFullDetailElementAction action,
    IDispatcher dispatcher)
  {
    IFullDetailElement? element;
    // Clears the previous element's history so it is not shown next to the new element.
    dispatcher.Dispatch(new SetReleaseHistoryElementsAction(null));
    using (new LoadingScope(dispatcher, new SetIsLoadingAction(true)))
    {
      element = await _detailService.GetDetailElement(action.ElementId);
      // Called even when element is null, with a null type; the check below covers both results.
      var configuration = await _detailService.GetViewConfiguration(element?.Type);
      var detailsModalConfiguration = _globalState.Value?.Configuration?.DetailsModal;
      // If any of the three is missing, the selection is cleared with empty display data and the
      // method returns, so no callback or history load follows.
      if (element is null || configuration is null || detailsModalConfiguration is null)
      {
        _logger.LogError("Could not load configuration for details modal (ElementId: {ElementId}, Type: {Type}).",
          action.ElementId, element?.Type);
        dispatcher.Dispatch(new SetSelectedDetailElementAction(null, ImmutableList<DetailUiDisplay>.Empty));

        return;
      }

      dispatcher.Dispatch(new SetSelectedDetailElementAction(element,
        GetDisplayData(configuration, element, detailsModalConfiguration)));

      if (action.InvokeSetElementAcion)
      {
        InvokeOnSelect(element);
      }
    }

    // Runs after the loading scope is disposed; elements without version history keep the history
    // cleared at the start.
    if (element?.VersionHistory.Any() == true)
    {
      dispatcher.Dispatch(new LoadReleaseHistoryElementsAction(element.ContainerId));
    }
  }

  /// <summary>
  /// Builds one display row per property, in category, group and property order, and leaves out
  /// properties for which the factory returns no provider. Only allow-listed categories reach
  /// OrderCategories here, so its int.MaxValue case does not occur.
  /// </summary>
  private ImmutableList<DetailUiDisplay> GetDisplayData(IViewConfiguration? configuration, IDataTypeAwareElement? data,
    DetailsModal detailsModalConfiguration)
  {
    if (configuration is null || data is null)
    {
      return [];
    }

    var displayData = ImmutableList<DetailUiDisplay>.Empty;
    foreach (var category in OrderCategories(
               configuration.Categories.Where(x => detailsModalConfiguration.OrderedCategoryAllowList.Contains(x.Name)),
               detailsModalConfiguration))
    {
      foreach (var group in OrderGroups(category.Groups.Where(x =>
                 !detailsModalConfiguration.GroupDenyList.Contains(x.Name))))
      {
        foreach (var property in OrderProperties(group.Properties))
        {
          var detailInformation = new DetailUiInformation(category, group, property);
          var provider = _detailDataProviderFactory.CreateDataProvider(data, detailInformation,
            detailsModalConfiguration);

          if (provider is null)
          {
            continue;
          }

          var displayElement = new DetailUiDisplay(detailInformation, provider);
          // Add returns a new immutable list, so the result must be reassigned.
          displayData = displayData.Add(displayElement);
        }
      }
    }

    return displayData;
  }

  /// <summary>
  /// Uses the callback currently held in state; an exception from it is logged and swallowed, so
  /// the selection effect still completes.
  /// </summary>
  private void InvokeOnSelect(IDetailElement element)
  {
    // Emit selected element to the parent
    if (_detailModalState.Value.OnElementSelected is null)
    {
      return;
    }

    try
    {
      _detailModalState.Value.OnElementSelected(element);
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Could not invoke details modal callback.");
    }
  }

  #endregion
}
