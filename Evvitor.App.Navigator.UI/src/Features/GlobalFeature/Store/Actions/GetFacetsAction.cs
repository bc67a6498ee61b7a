/*
 * Action record carrying a company id, a storage id and an integer culture LCID.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record GetFacetsAction(string CompanyId, string StorageId, int LCID);
