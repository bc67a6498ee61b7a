/*
 * State whose ReleaseState comes from its id.
 */
using System;

namespace Evvitor.App.Navigator.Models;

public class State
{
    public string? StateId { get; set; }
    public string? StateName { get; set; }
    /// <summary>
    /// Parses the text before the first dot, ignoring case, so "abc.def" tries "abc"; a null or
    /// unmatched id gives Unknown.
    /// </summary>
    public ReleaseState ReleaseState =>  Enum.TryParse(StateId?.Split(".")[0] ?? "", true, out ReleaseState state) ? state : ReleaseState.Unknown;
}
