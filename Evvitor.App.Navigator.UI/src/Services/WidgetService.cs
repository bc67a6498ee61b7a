/*
 * Fetches, caches and saves widget configurations through the widgets API, and finds editable
 * widget components by scanning this assembly for types that implement IWidgetComponent and carry
 * WidgetEditorAttribute. In Editor and User mode, reads go straight to the API. In Viewer mode,
 * reads first check an in-memory cache keyed by tenant, view and widget type. On a cache miss, a
 * background fetch is queued, which fills the cache, tells subscribers to re-read and copies the
 * result into per-user local storage. A widget must register a callback with SubscribeToChange
 * before its first viewer read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Refit;
using Serilog;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;

namespace Evvitor.App.Navigator.UI.Services;

public class WidgetService : IWidgetService
{
  private readonly AuthenticationStateProvider _authenticationStateProvider;
  private readonly ILocalStorageService _localStorageService;
  private readonly Dictionary<Type, WidgetEditorAttribute> _mapping;
  private readonly IWidgetsApi _widgetsApi;
  /// <summary>
  /// Holds one fetch block per composite key, so repeated viewer reads of the same widget reuse a
  /// single queued API call instead of starting new ones.
  /// </summary>
  private readonly ConcurrentDictionary<string, ActionBlock<(ApplicationContext context, string viewId, string widgetType)>> _actionBlocks = new();
  /// <summary>
  /// Keyed by viewId and widgetType joined with no separator, unlike the dotted composite key.
  /// Viewer reads throw unless their key is present here.
  /// </summary>
  private readonly Dictionary<string, List<Action>> _subscriptions = new();

  /// <summary>
  /// Stores the last fetched configuration per composite key. RefreshWidgetConfig and queued viewer
  /// fetches fill it.
  /// </summary>
  private ConcurrentDictionary<string, IWidgetConfiguration> WidgetConfigurations { get; } = new();
  public WidgetService(IWidgetsApi widgetsApi, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider )
  {
    _widgetsApi = widgetsApi;
    _localStorageService = localStorageService;
    _authenticationStateProvider = authenticationStateProvider;
    _mapping = IntializeMapping();
  }

  /// <summary>
  /// For example, tenant "t1", view "v2" and configuration "chart" give "t1.v2.chart".
  /// </summary>
  private static string GetCompositeKey(string tenantId, string viewId, string configurationId) =>
    $"{tenantId}.{viewId}.{configurationId}";

  /// <summary>
  /// SingleOrDefault throws if one type carries the attribute more than once. Component types
  /// without the attribute are left out, so GetWidgetEditorAttribute returns null for them.
  /// </summary>
  private static Dictionary<Type, WidgetEditorAttribute> IntializeMapping()
  {
    var mapping = new Dictionary<Type, WidgetEditorAttribute>();
    var types = typeof(WidgetService).Assembly
      .GetTypes()
      .Where(t => typeof(IWidgetComponent).IsAssignableFrom(t));

    foreach (var type in types)
    {
      var attr = type.GetCustomAttributes(typeof(WidgetEditorAttribute), false)
        .SingleOrDefault();

      if (attr != null)
      {
        mapping[type] = (WidgetEditorAttribute)attr;
      }
    }

    return mapping;
  }

  public event Action<bool>? OnSaveDisabled;
  public void CallOnSaveDisabled(bool isDisabled) => OnSaveDisabled?.Invoke(isDisabled);

  public IEnumerable<WidgetEditorAttribute> GetAvailableWidgets() => _mapping.Values.ToList();

  public async Task<T?> GetLocalStorageWidgetConfig<T>(ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration
  {
    ArgumentNullException.ThrowIfNull(viewId, nameof(viewId));
    ArgumentNullException.ThrowIfNull(widgetType, nameof(widgetType));

    // Without a storage id no key can be built, so the call returns default instead of throwing.
    if (context?.Storage?.Id == null) return default;

    var key = GetCompositeKey(context.Storage.Id, viewId, widgetType);
    return await GetFromLocalStorage<T>(key);
  }

  public async Task<T?> GetWidgetConfig<T>(ApplicationContext context, string viewId, string widgetType, OperationMode mode) where T : IWidgetConfiguration
  {
    ArgumentNullException.ThrowIfNull(viewId, nameof(viewId));
    ArgumentNullException.ThrowIfNull(widgetType, nameof(widgetType));

    // Editor and User modes call the API every time. Viewer mode goes through the cache and may
    // return default until a queued fetch completes.
    return mode switch
    {
      OperationMode.Viewer => await GetViewerWidgetConfiguration<T>(context, viewId, widgetType),
      OperationMode.Editor => await GetBaseWidgetConfiguration<T>(context, viewId, widgetType),
      OperationMode.User => await GetUserWidgetConfiguration<T>(context, viewId, widgetType),
      _ => throw new InvalidOperationException($"Mode {mode} is not supported.")
    };
  }

  public WidgetEditorAttribute? GetWidgetEditorAttribute(Type componentType) =>
    _mapping.TryGetValue(componentType, out var editorAttribute)
      ? editorAttribute
      : null;

  public async Task RefreshWidgetConfig<T>(object? sender, ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration
  {
    // Bypasses the cache with a fresh Viewer-mode fetch, overwrites the cached entry even when the
    // fetch yields default, then runs the subscribers so they read again.
    var configuration = await GetWidgetFromApi<T>(context, viewId, widgetType, OperationMode.Viewer);
    WidgetConfigurations[GetCompositeKey(context.Storage.Id, viewId, widgetType)] = configuration;
    NotifyWidget(viewId + widgetType);
  }

  public async Task SaveWidgetConfig<T>(object? sender, ApplicationContext context, string viewId, string widgetType, OperationMode mode, T? configuration)
    where T : IWidgetConfiguration
  {
    // A null configuration makes no API call.
    if (configuration == null) return;

    var result = await _widgetsApi.CreateOrUpdateWidgetConfiguration(context.Company.Id, context.Storage.Id, viewId,
      widgetType, mode, configuration);

    // A failure is only logged, so the caller gets no sign that the save did not happen.
    if (!result.IsSuccessStatusCode)
    {
      Log.Error(result.Error, "Error retrieving widget data for {Type}", typeof(T).Name);
    }
  }

  /// <summary>
  /// One key can hold several actions. Adding the same action twice makes it run twice on each
  /// notification.
  /// </summary>
  public void SubscribeToChange(Action action, string key)
  {
    if (_subscriptions.ContainsKey(key))
    {
      _subscriptions[key].Add(action);
      return;

    }

    _subscriptions.TryAdd(key, new List<Action>());
    _subscriptions[key].Add(action);
  }

  /// <summary>
  /// Removes every action registered under the key, not just one caller's action.
  /// </summary>
  public void UnsubscribeToChange(string key)
  {
    if (_subscriptions.ContainsKey(key))
    {
      _subscriptions.Remove(key);
    }
  }
  private async Task<T?> GetBaseWidgetConfiguration<T>(ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration
    => await GetWidgetFromApi<T>(context, viewId, widgetType, OperationMode.Editor);

  private async Task<string?> GetCurrentUserId()
  {
    var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();
    // The user id comes from the "sub" claim and is null when the claim or the user is missing.
    return authState?.User?.FindFirst("sub")?.Value;
  }

  private async Task<T?> GetFromLocalStorage<T>(string key) where T : IWidgetConfiguration
  {
    var userId = await GetCurrentUserId();
    // Local storage entries are scoped per user, so without a user id nothing is read.
    if (string.IsNullOrWhiteSpace(userId))
    {
      Log.Error("Error getting the configuration from the local storage. User Id was null.");
      return default;
    }

    return await LocalStorageUtils.GetConfigurationAsync<T>(_localStorageService, userId, key);
  }

  private async Task<T?> GetUserWidgetConfiguration<T>(ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration
    => await GetWidgetFromApi<T>(context, viewId, widgetType, OperationMode.User);

  private async Task<T?> GetViewerWidgetConfiguration<T>(ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration
  {
    if (context == null) return default;

    if (!_subscriptions.ContainsKey(viewId + widgetType))
    {
      throw new NotSupportedException($"The widget for {viewId}.{widgetType} is not subscribed to the widget service.");
    }

    var key = GetCompositeKey(context.Storage.Id, viewId, widgetType);

    // A cached entry of the right type returns at once with no API traffic.
    if (TryGetConfigurationFromCollection<T>(key, out var config))
    {
      return config;
    }

    // On a miss, a background fetch starts and default is returned. When the fetch lands, the
    // cache is filled and subscribers under viewId+widgetType are run, so the widget's next read
    // hits the cache.
    QueueApiCall<T>(key, context, viewId, widgetType, OperationMode.Viewer);
    return default;
  }

  private async Task<T?> GetWidgetFromApi<T>(ApplicationContext context, string viewId, string widgetType, OperationMode mode)
    where T : IWidgetConfiguration
  {
    var result = await _widgetsApi.GetWidgetConfiguration<T>(context.Company.Id, context.Storage.Id, viewId, widgetType, mode);
    // A success status with a null body is neither returned nor treated as 404, so it falls
    // through to the error log.
    if (result.IsSuccessStatusCode && result.Content != null)
    {
      return result.Content;
    }

    // Nothing stored for this widget (404): no configuration, so the widget shows its empty state.
    if (result.StatusCode == System.Net.HttpStatusCode.NotFound)
    {
      return default;
    }

    // Any status other than success or 404 is logged. The caller still gets default, the same
    // value as for "not found".
    Log.Error(result.Error, "Error retrieving widget data for {Type}", typeof(T).Name);
    return default;
  }

  private void NotifyWidget(string key)
  {
    if (!_subscriptions.TryGetValue(key, out var subscribers)) return;

    // Runs each subscriber synchronously, in the order it was registered, on the calling thread.
    foreach (var subscriber in subscribers) subscriber?.DynamicInvoke();
  }
  private void QueueApiCall<T>(string key, ApplicationContext context, string viewId, string widgetType, OperationMode mode) where T : IWidgetConfiguration
  {
    if (!_actionBlocks.TryGetValue(key, out var actionBlock))
    {
      actionBlock = new ActionBlock<(ApplicationContext context, string viewId, string widgetType)>(
        async args =>
          await GetWidgetFromApi<T>(args.context, args.viewId, args.widgetType, mode)
            .ContinueWith(async _ =>
            {
              if (_.Status != TaskStatus.RanToCompletion || _.Status == TaskStatus.Faulted) return;

              // Caches the fetched value and notifies subscribers first, then persists it to the
              // current user's local storage.
              WidgetConfigurations[key] = _.Result;
              NotifyWidget(viewId + widgetType);

              await SetToLocalStorage(key, _.Result);
            }));
      _actionBlocks.TryAdd(key, actionBlock);
    }

    // Posts only when nothing is already waiting in the block. Complete right after the post lets
    // the block finish after this one item, so later posts to the stored block for this key are
    // declined.
    if (actionBlock.InputCount == 0)
    {
      actionBlock.Post((context, viewId, widgetType));
      actionBlock.Complete();
    }
  }
  private async Task SetToLocalStorage<T>(string key, T value) where T : IWidgetConfiguration
  {
    var userId = await GetCurrentUserId();
    if (string.IsNullOrWhiteSpace(userId))
    {
      Log.Error("Error setting the configuration to the local storage. User Id was null.");
      return;
    }

    await LocalStorageUtils.SetConfigurationAsync(_localStorageService, userId, key, value);
  }

  private bool TryGetConfigurationFromCollection<T>(string key, out T? config) where T : IWidgetConfiguration
  {
    var found = false;
    config = default;

    // An entry of a different configuration type counts as a miss.
    if (WidgetConfigurations.TryGetValue(key, out var localResult) && localResult is T resultT)
    {
      config = resultT;
      found = true;
    }

    return found;
  }
}
