/*
 * Describes how widget configurations are loaded, refreshed and saved for each view and widget
 * type. It also carries a keyed list of change callbacks and a save-disabled event for editor UI.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Shared;

namespace Evvitor.App.Navigator.UI.Services;

public interface IWidgetService
{ 
    event Action<bool> OnSaveDisabled;
    /// <summary>
    /// The key identifies the registration, since unsubscribing takes only the key.
    /// </summary>
    void SubscribeToChange(Action action, string key);
    void UnsubscribeToChange(string key);
    void CallOnSaveDisabled(bool isDisabled);

    IEnumerable<WidgetEditorAttribute> GetAvailableWidgets();
    /// <summary>
    /// Its result is non-nullable, while GetWidgetConfig may return null and also takes an
    /// OperationMode.
    /// </summary>
    Task<T> GetLocalStorageWidgetConfig<T>(ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration;
    Task<T?> GetWidgetConfig<T>(ApplicationContext context, string viewId, string widgetType, OperationMode mode) where T : IWidgetConfiguration;
    WidgetEditorAttribute? GetWidgetEditorAttribute(Type componentType);
    Task RefreshWidgetConfig<T>(object sender, ApplicationContext context, string viewId, string widgetType) where T : IWidgetConfiguration;
    Task SaveWidgetConfig<T>(object sender,ApplicationContext context, string viewId, string widgetType, OperationMode mode, T configuration) where T : IWidgetConfiguration;
}
