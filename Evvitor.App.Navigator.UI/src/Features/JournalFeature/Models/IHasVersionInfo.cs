using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Version and lifecycle dates; only ChangedOn is always present.
/// </summary>
public interface IHasVersionInfo : INavigationElement
{
    /// <summary>
    ///     The date of last change
    /// </summary>
    public DateTime ChangedOn { get; init; }

    /// <summary>
    ///     The release date
    /// </summary>
    public DateTime? ReleasedOn { get; init; }

    /// <summary>
    ///     The review date
    /// </summary>
    public DateTime? ReviewDate { get; init; }

    /// <summary>
    ///     The stateName
    /// </summary>
    public string StateName { get; init; }

    /// <summary>
    ///     The valid from date
    /// </summary>
    public DateTime? ValidFrom { get; init; }

    /// <summary>
    ///     The version
    /// </summary>
    public string? Version { get; init; }
}
