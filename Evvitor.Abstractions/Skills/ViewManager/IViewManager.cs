using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Abstractions.Skills.ViewManager;

/// <summary>
/// Gets the view configuration of an element type; null when there is none.
/// </summary>
public interface IViewManager
{
    ValueTask<IViewConfigurationWithAccessMethods> GetView(string companyId, Guid storageId, ViewKey viewKey, string type, int lcid, bool preferCustomView);
}
