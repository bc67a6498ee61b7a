/*
 * Navigation element with a Guid id and a URL that Newtonsoft.Json serializes under the name
 * Permalink.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public interface INavigationElement
{
    Guid ElementId { get; }
    [JsonProperty("Permalink")] string Url { get; }
}
