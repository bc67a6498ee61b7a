/*
 * Action record with user, storage and LCID, where CompanyId may be omitted and then defaults to
 * null.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record GetScopeFiltersAction(string UserId, string StorageId, int LCID, string? CompanyId = null);
