/*
 * Pairs a sequence of UI elements with the total number of matches, storing a missing total as
 * zero.
 */
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

public class ElementCollection
{
    public ElementCollection()
    {
    }

    public ElementCollection(IEnumerable<UiElement> elements, long? totalCount)
    {
        Elements = elements;
        TotalCount = totalCount ?? 0;
    }

    public IEnumerable<UiElement> Elements { get; init; } = Array.Empty<UiElement>();

    public long TotalCount { get; init; }
}
