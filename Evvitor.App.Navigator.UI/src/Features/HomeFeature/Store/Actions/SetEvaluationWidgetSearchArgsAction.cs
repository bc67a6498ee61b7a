/*
 * Store action carrying new search arguments for the evaluation widget.
 */
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;

public record SetEvaluationWidgetSearchArgsAction(
    EvaluationWidgetSearchArgs SearchArgs);
