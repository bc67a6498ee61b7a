/*
 * Welcome widget settings, enabled by default with feedback off, whose Text and Title map int keys
 * to strings.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration
{
    using System.Collections.Generic;
    using System.Collections.Immutable;

    public record WelcomeWidgetConfiguration : IWidgetConfiguration
    {
        public bool IsEnabled { get; init; } = true;

        public bool EnableFeedback { get; init; } = false;

        /// <summary>
        /// These dictionaries are mutable and start as new empty instances.
        /// </summary>
        public Dictionary<int, string> Text { get; init; } = new Dictionary<int, string>();

        public Dictionary<int, string> Title { get; init; } = new Dictionary<int, string>();
    }
}
