/*
 * User with separate first and last names that overrides FullName and UserInitials and can be
 * reduced to a UserRef.
 */
using System;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.Models;

public class User : UserRef
{
    public string? FirstName { get; set; }
    /// <summary>
    /// A null first name becomes empty here, which leaves a leading space.
    /// </summary>
    public override string FullName => FirstName + " " + LastName;
    public string? LastName { get; set; }
    
    public string? UserId { get; init; }
    public override string UserInitials
    {
        get
        {
            // A blank name part gives a space, so "Ada" with no last name yields "A ".
            var userFirstNameInitial = string.IsNullOrWhiteSpace(FirstName) ? ' ' : FirstName[0];
            var userLastNameInitial = string.IsNullOrWhiteSpace(LastName) ? ' ' : LastName[0];
            return $"{userFirstNameInitial}{userLastNameInitial}";
        }
    }

    public UserRef ToUserRef()
    {
        return new UserRef
        {
            Email = Email,
            Name = Name,
            UserId = Guid.TryParse(UserId, out var userIdAsGuid) ? userIdAsGuid : Guid.Empty,
        };
    }
}
