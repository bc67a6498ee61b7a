/*
 * Message record carrying a configuration object, which its declared type permits null.
 */
using Evvitor.App.Navigator.Models.Configuration;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetConfigurationAction(Configuration? Configuration);
