/*
 * Message record carrying a storage DTO that its type allows null.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetCurrentStorageAction(StorageDto? Storage);
