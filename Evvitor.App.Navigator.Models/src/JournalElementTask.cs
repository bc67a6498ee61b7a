/*
 * Journal task element read from JSON, with six role aggregates mapped from "Roles…" keys, plus
 * related attachments and elements. The helper methods answer filter questions: whether a role
 * item belongs to the aggregate named in a model, which aggregates exist, and which related
 * elements match given type ids. Every role helper needs all six aggregates set.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public record JournalElementTask : INavigationElement
{
    [JsonProperty("RolesAccountable")]
    public AggregatedInfoBase<Role>? Accountable { get; set; }

    [JsonProperty("RolesAlternativeResponsible")]
    public AggregatedInfoBase<Role>? AlternativeResponsible { get; set; }

    [JsonProperty("RolesConsulted")]
    public AggregatedInfoBase<Role>? Consulted { get; set; }

    public string? Description { get; set; }
    public Guid ElementId { get; set; }

    [JsonProperty("RolesInformed")]
    public AggregatedInfoBase<Role>? Informed { get; set; }

    public string? Name { get; set; }

    public AttachmentInfo[] RelatedAttachments { get; set; } = [];

    public RelatedElement[] RelatedElements { get; set; } = [];

    [JsonProperty("RoleResponsible")]
    public AggregatedInfoBase<Role>? Responsible { get; set; }

    [JsonProperty("RolesSupported")]
    public AggregatedInfoBase<Role>? Supported { get; set; }

    public string? TypeId { get; set; }
    public string? TypeName { get; set; }
    public string? Url { get; set; }
    public Guid VersionId { get; set; }

    /// <summary>
    /// Searches all related elements, using the == operator defined for RelatedElement.
    /// </summary>
    public bool ContainsRelatedElement(RelatedElement element)
    {
        return GetRelatedElements().Any(x => x == element);
    }

    /// <summary>
    /// Checks each aggregate whose Name equals AggregateName; when several share that name, the
    /// later check overwrites the result, so Responsible decides last. No match returns false.
    /// </summary>
    public bool ContainsRole(AggregatedInfoModel infoModel)
    {
        var contains = false;

        if (infoModel.AggregateName.Equals(Accountable!.Name))
        {
            contains = Accountable.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        if (infoModel.AggregateName.Equals(AlternativeResponsible!.Name))
        {
            contains = AlternativeResponsible.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        if (infoModel.AggregateName.Equals(Consulted!.Name))
        {
            contains = Consulted.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        if (infoModel.AggregateName.Equals(Supported!.Name))
        {
            contains = Supported.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        if (infoModel.AggregateName.Equals(Informed!.Name))
        {
            contains = Informed.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        if (infoModel.AggregateName.Equals(Responsible!.Name))
        {
            contains = Responsible.Elements.Any(x => x.Id == infoModel.ItemId);
        }

        return contains;
    }

    /// <summary>
    /// Returns the six aggregates in a fixed order: Accountable, AlternativeResponsible, Supported,
    /// Consulted, Informed, Responsible.
    /// </summary>
    public List<AggregatedInfoBase<Role>> GetAggregatedRoles()
    {
        return
        [
            Accountable!, AlternativeResponsible!, Supported!, Consulted!, Informed!, Responsible!
        ];
    }

    public RelatedElement[] GetRelatedElements(params string[] types)
    {
        // With no types given, returns a new array holding all related elements.
        if (types.Length == 0)
        {
            return RelatedElements.ToArray();
        }

        // Keeps an element when its type Id equals any given type, compared by case-sensitive
        // string Equals.
        return RelatedElements.Where(element => types.Any(x => element.ElementType.Id.Equals(x))).ToArray();
    }
}
