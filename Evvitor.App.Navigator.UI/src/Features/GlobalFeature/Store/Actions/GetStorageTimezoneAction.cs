/*
 * Action record carrying the company and storage identifiers as two strings.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record GetStorageTimezoneAction(string CompanyId, string StorageId);
