/*
 * Describes an image button whose images, target URLs, texts, titles and short titles are each
 * kept in a separate int-keyed dictionary, all starting empty.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

public record ImageButtonElement
{
    /// <summary>
    /// Each new element gets a fresh GUID string unless Id is set.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();

    public ImmutableDictionary<int, string> ImageUrls { get; init; } = ImmutableDictionary<int, string>.Empty;

    public ImmutableDictionary<int, string> TargetUrls { get; init; } = ImmutableDictionary<int, string>.Empty;

    public ImmutableDictionary<int, string> Texts { get; init; } = ImmutableDictionary<int, string>.Empty;

    public ImmutableDictionary<int, string> Titles { get; init; } = ImmutableDictionary.Create<int, string>();

    public ImmutableDictionary<int, string> ShortTitles { get; init; } = ImmutableDictionary.Create<int, string>();
}
