namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

/// <summary>
/// Action to load available cultures for the storage
/// </summary>
/// <param name="CompanyId">Company Id</param>
/// <param name="StorageId">Storage Id</param>
public record GetAvailableCulturesAction(string CompanyId, string StorageId);
