using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Text and history shown on a journal element; HtmlDescription carries the richer formatted
/// version of Description.
/// </summary>
public interface IHasDescriptiveElementInformation
{
    /// <summary>
    ///     The description
    /// </summary>
    public string? Description { get; init; }

    /// <summary>
    ///     The descriptions als HtmlString (richer formatting)
    /// </summary>
    public string? HtmlDescription { get; init; }

    /// <summary>
    ///     The path from the root
    /// </summary>
    public IEnumerable<RootPathElement>? RootPath { get; init; }

    /// <summary>
    ///     An overview over changes on the elemnt
    /// </summary>
    public IEnumerable<IHasAllElementInformation>? VersionHistory { get; set; }
}
