/*
 * Relation data of a journal element: aggregated forward and reverse relations, containing
 * elements, and lookups that filter relations by one or more relation names.
 */
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public interface IHasRelations
{
    /// <summary>
    ///     elements with reference to this element
    /// </summary>
    public IEnumerable<JournalElementRelation>? AggregatedRelations { get; init; }

    /// <summary>
    ///     inverse relations
    /// </summary>
    public IEnumerable<JournalElementRelation>? AggregatedReverseRelations { get; init; }

    /// <summary>
    ///     elements with reference to this element
    /// </summary>
    public IEnumerable<JournalElementReference> ContainingElements { get; init; }

    /// <summary>
    /// This JsonIgnore comes from Newtonsoft.Json, which this file imports. System.Text.Json does
    /// not read Newtonsoft attributes, so a System.Text.Json serializer would still include this
    /// property.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<JournalElementRelation>? RelatedElements { get; }

    /// <summary>
    /// Ignored by Newtonsoft.Json like RelatedElements, but it is settable rather than read-only.
    /// </summary>
    [JsonIgnore]
    public ImmutableList<string>? RelationNames { get; set; }

    /// <summary>
    /// The first relation name is a required parameter and the params array adds more, so every
    /// call passes at least one name, e.g. ("a") or ("a", "b", "c").
    /// </summary>
    public IEnumerable<JournalElementRelation> GetAggregatedRelatedElements(string relation,
        params string[] additionalRelations);

    /// <summary>
    /// Takes the same arguments as GetAggregatedRelatedElements and returns a count instead of the
    /// elements.
    /// </summary>
    public int GetAggregatedRelatedElementsCount(string relation, params string[] additionalRelations);
    public IEnumerable<JournalElementRelation> GetRelatedElements(string relation, params string[] additionalRelations);
}
