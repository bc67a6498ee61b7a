using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

/// <summary>
/// Represents a content element within a process journey.
/// </summary>
public record ProcessJourneyContentElement : IHasImageInformation
{
    /// <summary>
    /// Gets the collection of minimal relations for this element. These are the information contained within processes for other elements.
    /// </summary>
    public IEnumerable<ProcessJourneyMinimalRelation> AggregatedRelations { get; init; } = Enumerable.Empty<ProcessJourneyMinimalRelation>();

    /// <summary>
    /// Gets the BPMN (Business Process Model and Notation) type of the process element.
    /// </summary>
    public string BpmnType { get; init; }

    /// <summary>
    /// Gets the consolidated type name of this element.
    /// </summary>
    public string ConsolidatedTypeName { get; init; }

    /// <summary>
    /// Gets the ID of the container element that hosts this element.
    /// </summary>
    public Guid ContainerId { get; init; }

    /// <summary>
    /// Gets the description of this element.
    /// </summary>
    public string Description { get; init; }

    /// <summary>
    /// Gets the ID of the element. If <see cref="VersionId"/> is not <see cref="Guid.Empty"/>, <see cref="VersionId"/> is returned, otherwise <see cref="ContainerId"/>.
    /// </summary>
    [JsonIgnore]
    public Guid ElementId => VersionId != Guid.Empty ? VersionId : ContainerId;

    /// <summary>
    /// Gets or sets the collection of full related elements for this element.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ProcessJourneyRelation> FullRelatedElements { get; set; } = Enumerable.Empty<ProcessJourneyRelation>();

    /// <summary>
    /// Gets the URL of the image associated with this element.
    /// </summary>
    public string ImageUrl { get; init; }

    /// <summary>
    /// Gets the collection of links associated with this element.
    /// </summary>
    public IEnumerable<Link> Links { get; init; } = Enumerable.Empty<Link>();

    /// <summary>
    /// Gets the name associated to this element.
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Gets the type of this element.
    /// </summary>
    public string Type { get; init; }

    /// <summary>
    /// Gets the name of the type of this element.
    /// </summary>
    public string TypeName { get; init; }

    /// <summary>
    /// Gets the collection of tasks associated with this element.
    /// </summary>
    public IEnumerable<ProcessJourneyTask> ContentElements { get; init; } = Enumerable.Empty<ProcessJourneyTask>();

    /// <summary>
    /// Gets the ID of this element version.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Guid VersionId { get; init; }

    /// <summary>
    /// Retrieves the collection of related elements that are of the &quot;inOut&quot; relation type.
    /// </summary>
    /// <returns>A collection of <see cref="ProcessJourneyRelation"/> of related elements that are of the &quot;inOut&quot; relation type.</returns>
    public IEnumerable<ProcessJourneyRelation> GetInputOutputs()
        => GetRelatedElementsByType("inOut");

    /// <summary>
    /// Gets a collection of related elements based on the specified <paramref name="relation"/>.
    /// </summary>
    /// <param name="relation">The <see cref="ProcessJourneyRelation.Relation"/> to filter the related elements.</param>
    /// <param name="additionalRelations">Additional <see cref="ProcessJourneyRelation.Relation"/> to further filter the related elements.</param>
    /// <returns>A collection of related elements that match the specified <see cref="ProcessJourneyRelation.Relation"/>.</returns>
    public IEnumerable<ProcessJourneyRelation> GetRelatedElementsByRelation(string relation, params string[] additionalRelations)
        => FullRelatedElements.Where(x => x.Relation == relation || additionalRelations.Contains(x.Relation));

    /// <summary>
    /// Gets the related elements of the specified type.
    /// </summary>
    /// <param name="type">The type of the related elements to retrieve.</param>
    /// <param name="additionalTypes">Additional types to filter the related elements.</param>
    /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="ProcessJourneyRelation"/> that represents the related elements of the specified type.</returns>
    public IEnumerable<ProcessJourneyRelation> GetRelatedElementsByType(string type, params string[] additionalTypes)
        => FullRelatedElements.Where(x => x.ConsolidatedType.Key == type || additionalTypes.Contains(x.ConsolidatedType.Key));

    /// <summary>
    /// Retrieves the collection of related elements that are of "Role" type.
    /// </summary>
    /// <returns>A collection of <see cref="ProcessJourneyRelation"/> objects that represent the elements that have Role relationship.</returns>
    public IEnumerable<ProcessJourneyRelation> GetRoles()
        => GetRelatedElementsByRelation(
            "accountableRole", "responsibleAlternativeRole", "consultedRole",
            "informedRole", "responsibleRole", "supportedRole");
}
