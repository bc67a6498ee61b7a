/*
 * Immutable message record whose only payload is the live data info.
 */
using Evvitor.App.Navigator.Models.Configuration;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record LoadLiveDataAction(LiveDataInfo LiveDataInfo);
