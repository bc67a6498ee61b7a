// ReSharper disable InconsistentNaming

namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Specifies a software role of the current user
/// </summary>
public enum UserRole
{
    /// <summary>
    /// Explicit values may be stored or sent. Do not renumber them when adding roles.
    /// </summary>
    Default = 0,
    Guest = 1,
    Admin = 2,
    Owner = 3,
}
