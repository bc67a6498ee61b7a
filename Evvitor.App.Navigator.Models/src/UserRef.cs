/*
 * User reference; FullName falls back to Name and initials come from UserUtils.GetUserInitials,
 * and subclasses can override both.
 */
using System;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.Models;

public class UserRef
{
    public string? Email { get; set; }
    public virtual string FullName => Name;
    public string Name { get; set; }
    
    public Guid UserId { get; set; }
    public virtual string UserInitials => UserUtils.GetUserInitials(Name);
}
