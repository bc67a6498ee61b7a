/*
 * Carries the selected detail element and its immutable list of display entries together in one
 * action.
 */
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;

public record SetSelectedDetailElementAction(
    IFullDetailElement Element,
    ImmutableList<DetailUiDisplay> DisplayData);
