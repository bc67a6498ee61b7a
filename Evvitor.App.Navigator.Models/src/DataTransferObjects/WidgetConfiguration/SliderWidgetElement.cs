/*
 * Describes one slider entry whose images, links and titles each map an int key to a string, all
 * starting empty.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration
{
    using System;
    using System.Collections.Immutable;

    public record SliderWidgetElement
    {
        /// <summary>
        /// Each instance gets a fresh GUID string unless this is set, and unlike the other
        /// properties it can be reassigned after creation.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public ImmutableDictionary<int, string> ImageUrls { get; init; } = ImmutableDictionary<int, string>.Empty;

        public ImmutableDictionary<int, string> LinkUrls { get; init; } = ImmutableDictionary<int, string>.Empty;

        public ImmutableDictionary<int, string> Titles { get; init; } = ImmutableDictionary<int, string>.Empty;
    }
}
