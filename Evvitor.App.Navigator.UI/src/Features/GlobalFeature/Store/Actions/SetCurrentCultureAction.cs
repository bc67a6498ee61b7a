/*
 * Immutable message record carrying a non-nullable culture info as payload.
 */
using System.Globalization;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetCurrentCultureAction(CultureInfo Culture);
