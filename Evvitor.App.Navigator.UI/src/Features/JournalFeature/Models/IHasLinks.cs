/*
 * Link collections of a navigable element: serialized link lists, plus ordered viewer views that
 * are kept out of JSON.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public interface IHasLinks : INavigationElement
{
    public IEnumerable<Link>? AggregatedLinks { get; init; }

    /// <summary>
    /// Uses the System.Text.Json attribute, so this computed, read-only ordered view is not
    /// written.
    /// </summary>
    [JsonIgnore]
    public IOrderedEnumerable<Link>? AggregatedViewerLinks { get; }

    public IEnumerable<Link>? Links { get; init; }
    /// <summary>
    /// Has only a getter but no ignore attribute, unlike the viewer views.
    /// </summary>
    public IEnumerable<Link>? Manuals { get; }

    [JsonIgnore]
    public IOrderedEnumerable<Link>? ViewerLinks { get; }
}
