/*
 * Immutable message record carrying a storage name string that may be null.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetCurrentStorageNameAction(string? Name);
