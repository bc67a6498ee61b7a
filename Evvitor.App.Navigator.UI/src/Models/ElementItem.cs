/*
 * Pairs a UI element with an integer index.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Models;

public record ElementItem(
    int Index,
    UiElement Element);
