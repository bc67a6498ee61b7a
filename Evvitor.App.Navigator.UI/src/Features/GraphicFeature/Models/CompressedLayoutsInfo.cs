using System.Collections.Generic;
using Newtonsoft.Json;
using Evvitor.App.Navigator.UI.Serializations;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

/// <summary>
/// This item contains the unique print views and switch views meta/info data
/// </summary>
public record CompressedLayoutsInfo
{
    /// <summary>
    /// Describes, the compressed svg element of the editor does exist or is create-/and able.
    /// </summary>
    public bool Exists { get; init; }

    /// <summary>
    /// This items represents the information about each uniquely identified item per group
    /// </summary>
    [JsonConverter(typeof(PlainJsonStringConverter))]
    [JsonProperty("Info")]
    public List<LayoutType> LayoutTypes { get; init; } = new ();
}
