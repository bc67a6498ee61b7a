using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

/// <summary>
///     Holds full the details of an element. Contains interfaces for all BPMN types.
/// </summary>
public interface IFullDetailElement : IDetailElement, IHasImageInformation, IDataTypeAwareElement
{
    /// <summary>
    ///     All aggregated relations
    /// </summary>
    public IEnumerable<RelatedElementRef> AggregatedRelations { get; init; }

    /// <summary>
    ///     The author
    /// </summary>
    public UserRef? Author { get; init; }

    /// <summary>
    ///     The ContainerId
    /// </summary>
    public Guid ContainerId { get; init; }

    /// <summary>
    ///     The description
    /// </summary>
    public string? Description { get; init; }

    /// <summary>
    ///     The descriptions als HtmlString (richer formatting)
    /// </summary>
    public string? HtmlDescription { get; init; }

    /// <summary>
    /// Unlike ContainerId and VersionId, this identifier may be null.
    /// </summary>
    public string? Id { get; init; }

    /// <summary>
    ///     The responsible
    /// </summary>
    public UserRef? Responsible { get; init; }

    /// <summary>
    ///     The review date
    /// </summary>
    public DateTime? ReviewDate { get; init; }

    /// <summary>
    ///     Overview over changes from one day to the other
    /// </summary>
    public IEnumerable<EvvitorVersion>? VersionHistory { get; init; }

    /// <summary>
    ///     The VersionId
    /// </summary>
    public Guid VersionId { get; init; }
}
