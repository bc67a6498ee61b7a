namespace Evvitor.Base.Components.Lists;

/// <summary>
/// One version of an element as the history list shows it: version, state, valid-from date and the
/// version's permalink.
/// </summary>
public interface IVersionHistoryEntry
{
    string Version { get; }
    string StateName { get; }
    DateTime? ValidFrom { get; }
    string Url { get; }
}
