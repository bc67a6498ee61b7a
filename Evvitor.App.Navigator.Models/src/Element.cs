/*
 * Navigation element holding descriptive data, attachments, dates, culture, state and a list of
 * other versions; author and responsible user are not stored but looked up in
 * ParticipantRelations.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models;

public class Element : INavigationElement
{
    /// <summary>
    /// SingleOrDefault yields null when no relation is named exactly "author" and throws if two or
    /// more are.
    /// </summary>
    public User Author =>
        ParticipantRelations.SingleOrDefault(pr => pr.RelationName == "author")?.Participant;

    /// <summary>
    /// Prefers the stereotype name, then the type name; null if both are missing.
    /// </summary>
    public string ComputedType => Stereotype?.StereotypeName ?? Type?.Name ?? null;

    public List<Attachment> Attachments { get; set; } = new();

    public DateTime? CreatedOn { get; set; }

    public Culture Culture { get; set; }

    public string Description { get; set; }

    public Guid ElementId { get; set; }

    public Facet Facet { get; set; }

    public Guid Id { get; set; }

    public string Name { get; set; }

    public List<ParticipantRelation> ParticipantRelations { get; set; } = new();

    public DateTime? ReleasedOn { get; set; }

    /// <summary>
    /// Same lookup as Author, for the "owner" relation.
    /// </summary>
    public User Responsible =>
        ParticipantRelations.SingleOrDefault(pr => pr.RelationName == "owner")?.Participant;

    public State State { get; set; }

    public Stereotype Stereotype { get; set; }

    public string Thumbnail { get; set; }

    public ElementType Type { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public string Url { get; set; }

    public DateTime? ValidFrom { get; set; }

    public DateTime? ValidUntil { get; set; }

    public Guid VersionId { get; set; }

    public string VersionNumber { get; set; }

    public List<Element> Versions { get; set; } = new();
}
