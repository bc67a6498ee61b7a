/*
 * Immutable record carrying a culture sequence, which its nullable type allows to be null.
 */
using System.Collections.Generic;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetAvailableCulturesAction(IEnumerable<EvvitorCulture>? Cultures);
