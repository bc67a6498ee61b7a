/*
 * Immutable Fluxor feature state holding the modal's element and its visibility flag.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;

[FeatureState(Name = "ActionModalState")]
public record ActionModalState
{
    public UiElement Element { get; init; }

    public bool IsVisible { get; init; }
}
