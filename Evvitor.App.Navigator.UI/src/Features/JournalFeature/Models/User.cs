using System;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Represents a user with a specific email, name, and unique identifier ID.
/// </summary>
/// <param name="Email">
/// The user's email address.
/// </param>
/// <param name="Name">
/// The user's full name.
/// </param>
/// <param name="UserId">
/// The user's external unique identifier in the form of a GUID.
/// </param>
public record User
{
    /// <summary>
    /// The user's email address.
    /// </summary>
    public string Email { get; init; }

    /// <summary>
    /// The user's full name.
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// The user's external unique identifier in the form of a GUID.
    /// </summary>
    public Guid UserId { get; init; }

    /// <summary>
    /// Gets the user's initials from their full name.
    /// </summary>
    /// <returns>
    /// Returns a string containing the initials of the user's name.
    /// </returns>
    public string GetInitials() => UserUtils.GetUserInitials(Name);

    /// <summary>
    /// Converts the current User to a UserRef.
    /// </summary>
    /// <returns>A UserRef representing the current User.</returns>
    public UserRef ToUserRef() =>
        new()
        {
            Email = Email,
            Name = Name,
            UserId = UserId
        };
}
