/*
 * Fluxor feature state of the detail modal, registered under the name DetailModalState. A new
 * instance is hidden and not loading, and holds empty element, display and filter collections and
 * default settings (true, true, false), which the close and clear reducers rely on.
 */
using System.Collections.Immutable;
using Fluxor;
using Newtonsoft.Json;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;

[FeatureState(Name = "DetailModalState")]
public record DetailModalState
{
  public DetailModalState() => AvailableElements = ImmutableList<IDetailElement>.Empty;

  public ImmutableList<IDetailElement> AvailableElements
  {
    get;
    init;
  }

  public DetailModalSettings DetailModalSettings
  {
    get;
    init;
  } = new(true, true, false);

  public ImmutableList<DetailUiDisplay> DisplayData
  {
    get;
    init;
  } = ImmutableList<DetailUiDisplay>.Empty;

  public bool IsLoading
  {
    get;
    init;
  }

  public bool IsVisible
  {
    get;
    init;
  }

  /// <summary>
  /// Excluded from Newtonsoft JSON serialization of the state; null means no callback, which
  /// InvokeOnSelect skips.
  /// </summary>
  [JsonIgnore]
  public Action<IDetailElement>? OnElementSelected
  {
    get;
    init;
  }

  public IFullDetailElement? SelectedElement
  {
    get;
    init;
  }

  public ImmutableDictionary<string, DetailModalFilterArgs> SelectedFilters { get; init; } =
    ImmutableDictionary<string, DetailModalFilterArgs>.Empty;

  /// <summary>
  /// Unlike the other members this has a public setter, and it becomes null when the reducer
  /// receives cleared history.
  /// </summary>
  public IImmutableList<ReleaseHistoryElement>? ReleaseHistoryElements { get; set; } = ImmutableList<ReleaseHistoryElement>.Empty;
}
