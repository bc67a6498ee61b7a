using System;
using System.Collections.Generic;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

/// <summary>
/// Starts with IsLoading true and SiblingDetailElements null, so a fresh instance reads as still
/// loading; the enabled map is keyed by sibling element id and starts empty.
/// </summary>
public record DetailsInformation
{
    /// <summary>
    /// Contains all visible elements, if a detail is active. Else other info is visible.
    /// </summary>
    public ICollection<IDetailElement>? SiblingDetailElements { get; set; }

    /// <summary>
    /// Contains a flag, if the information are currently loading or not.
    /// </summary>
    public bool IsLoading { get; set; } = true;

    /// <summary>
    /// This items contains the boolean relation if the svg graphic
    /// for the related element is enabled or not.
    /// </summary>
    public Dictionary<Guid, bool> SvgGraphicEnabledSiblingElements { get; set; } = new ();
}
