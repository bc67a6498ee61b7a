/*
 * Carries a requested state change for one action: its Id and the new State.
 */
using System;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;


public class ActionStateChangedEventArgs : EventArgs
{
    public Guid Id { get; init; }
    public State State { get; init; }
}
