namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Defines the releasing state of an element version.
/// </summary>
public enum ReleaseState
{
    /// <summary>
    /// Zero is the default, so any unset value reads as Unknown, not as a real state.
    /// </summary>
    Unknown = 0,
    InEffect = 1,
    Released = 2,
}
