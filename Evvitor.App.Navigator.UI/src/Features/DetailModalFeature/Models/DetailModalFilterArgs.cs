/*
 * Holds the detail dialog's search text and selected type filters; a new instance starts with
 * empty text and no types.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public sealed record DetailModalFilterArgs
{
    public DetailModalFilterArgs()
    {
        SearchText = string.Empty;
        SelectedTypes = ImmutableHashSet.Create<MultiselectItem>();
    }

    public string SearchText { get; init; }

    public ImmutableHashSet<MultiselectItem> SelectedTypes { get; init; }

    /// <summary>
    /// Text shorter than two characters does not count as filtering, so "a" with no selected types
    /// still reports default.
    /// </summary>
    public bool IsDefault => (string.IsNullOrEmpty(SearchText) || SearchText.Length < 2) &&
                             SelectedTypes.Count == 0;

    public bool Equals(DetailModalFilterArgs other)
    {
        if (other is null)
        {
            return false;
        }

        // Types are compared as sets, so the same items in another order are still equal.
        return SearchText == other.SearchText && SelectedTypes.SetEquals(other.SelectedTypes);
    }
}
