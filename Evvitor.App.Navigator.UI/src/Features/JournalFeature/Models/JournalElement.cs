/*
 * Record for one journal element, read from JSON by Newtonsoft, where attributes rename or skip
 * some properties. Its computed properties give filtered and sorted views over the stored links
 * and relations. The static GetChapters turns a flat list of search results into a tree of
 * document chapters, linking each result to its parent through its root path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Models;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models
{
    public record JournalElement : IDocumentJournalElement, IProcessJournalElement, IArchitectureElementJournalElement
    {
        public CompressedLayoutsInfo CompressedLayoutsInfo { get; init; }

        /// <summary>
        /// These collections start as empty sequences, so the filters below can run when no value
        /// is assigned.
        /// </summary>
        public IEnumerable<Link> AggregatedLinks { get; init; } = Enumerable.Empty<Link>();

        public IEnumerable<JournalElementRelation> AggregatedRelations { get; init; } =
            Enumerable.Empty<JournalElementRelation>();

        public IEnumerable<JournalElementRelation> AggregatedReverseRelations { get; init; } =
            Enumerable.Empty<JournalElementRelation>();

        /// <summary>
        /// Keeps only links whose Property equals "viewerLinks", ignoring case; links with a null
        /// Property are dropped. Sorts by Title, then by Url. Not serialized because it is
        /// recomputed from AggregatedLinks on every read.
        /// </summary>
        [JsonIgnore]
        public IOrderedEnumerable<Link> AggregatedViewerLinks =>
            AggregatedLinks.Where(_ => _.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false)
                .OrderBy(_ => _.Title).ThenBy(_ => _.Url);

        public User Author { get; set; } = new();
        public string BpmnType { get; init; }
        public bool CompressedEditorSvgExists { get; init; }
        public DateTime ChangedOn { get; init; }
        public ConsolidatedType ConsolidatedType { get; set; } 
        public string ConsolidatedTypeName { get; init; }
        public Guid ContainerId { get; init; }
        public IEnumerable<JournalElementReference> ContainingElements { get; init; } =
            Enumerable.Empty<JournalElementReference>();

        public string Description { get; init; }

        /// <summary>
        /// Written and read in JSON under the name "SurrogateKey" rather than the property name.
        /// </summary>
        [JsonProperty("SurrogateKey")]
        public string SearchDocumentKey { get; init; }

        /// <summary>
        /// Computed on each read by the GetElementId extension, and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public Guid ElementId => this.GetElementId();
        public string HtmlDescription { get; init; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid VersionId { get; init; }

        public string ImageUrl { get; init; }
        public IEnumerable<Link> Links { get; init; } = Enumerable.Empty<Link>();

        /// <summary>
        /// Unlike the viewer-link filters, this match is exact and case-sensitive, so "Manuals"
        /// would not be included.
        /// </summary>
        public IEnumerable<Link> Manuals =>
            Links.Where(_ => _.Property == "manuals").OrderBy(_ => _.Title);

        public string Name { get; init; }
        public float? ProcessMaturityFraction { get; init; }
        public string Purpose { get; init; }
        public IEnumerable<User> QualityManagers { get; init; } = Enumerable.Empty<User>();

        /// <summary>
        /// The subset of AggregatedRelations whose IsAggregated flag is false.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<JournalElementRelation> RelatedElements => AggregatedRelations.Where(x => !x.IsAggregated);

        [JsonIgnore]
        public ImmutableList<string> RelationNames { get; set; } = ImmutableList<string>.Empty;
        public DateTime? ReleasedOn { get; init; }
        public User Responsible { get; init; } = new();
        public DateTime? ReviewDate { get; init; }
        public float? RiskLevelFraction { get; init; }
        public IEnumerable<RootPathElement> RootPath { get; init; } = Enumerable.Empty<RootPathElement>();
        public string Scope { get; init; }
        public IEnumerable<User> SecondaryAuthors { get; init; } = Enumerable.Empty<User>();
        public string StateName { get; init; }
        public string Type { get; init; }
        public string TypeName { get; init; }

        [JsonProperty("Permalink")]
        public string Url { get; init; }
        public DateTime? ValidFrom { get; init; }
        public string Version { get; init; }

        /// <summary>
        /// Starts as an empty sequence of JournalElement, exposed through the wider interface type.
        /// </summary>
        public IEnumerable<IHasAllElementInformation> VersionHistory { get; set; } = Enumerable.Empty<JournalElement>();

        [JsonIgnore]
        public IOrderedEnumerable<Link> ViewerLinks =>
            Links.Where(_ => _.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false)
                .OrderBy(_ => _.Title).ThenBy(_ => _.Url);

        /// <summary>
        /// Matches the first relation name or any of the extra names. With no extras, the params
        /// array is empty and only the first name counts.
        /// </summary>
        public IEnumerable<JournalElementRelation> GetAggregatedRelatedElements(string relation,
            params string[] additionalRelations)
        {
            return AggregatedRelations.Where(x => x.Relation == relation || additionalRelations.Contains(x.Relation));
        }

        /// <summary>
        /// Same matching as GetAggregatedRelatedElements, but applied only to the non-aggregated
        /// relations.
        /// </summary>
        public IEnumerable<JournalElementRelation> GetRelatedElements(string relation, params string[] additionalRelations)
        {
            return RelatedElements.Where(x => x.Relation == relation || additionalRelations.Contains(x.Relation));
        }

        /// <summary>
        /// Enumerates the filtered relations again on each call.
        /// </summary>
        public int GetAggregatedRelatedElementsCount(string relation, params string[] additionalRelations)
        {
            return GetAggregatedRelatedElements(relation, additionalRelations).Count();
        }

        public DocumentChapter[] Chapters { get; set; } = Array.Empty<DocumentChapter>();

        /// <summary>
        /// Returns an empty array for null or empty input. It also returns an empty array when any
        /// element has an empty RootPath, so one such element drops every chapter.
        /// </summary>
        public static DocumentChapter[] GetChapters(ICollection<ElementResult> elements)
        {
            if (elements == null || elements.Count == 0)
            {
                return Array.Empty<DocumentChapter>();
            }
            if (elements.Any(x => x.RootPath.Length == 0))
            {
                return Array.Empty<DocumentChapter>();
            }
            // Each chapter's ParentId is the VersionId of the last root path entry, which is its
            // direct parent, or Guid.Empty if that entry is null.
            var list = elements.Select(x => new DocumentChapter
            {
                Author = x.Author,
                ChangedOn = x.ChangedOn,
                ConsolidatedType = x.ConsolidatedType,
                ConsolidatedTypeName = x.ConsolidatedTypeName,
                ContainerId = x.ContainerId,
                Content = x.HtmlDescription,
                Description = x.Description,
                ParentId = x.RootPath.LastOrDefault()?.VersionId ?? Guid.Empty,
                ReleasedOn = x.ReleasedOn,
                Responsible = x.Responsible,
                RootPath = x.RootPath.ToList(),
                Title = x.Name,
                Type = x.Type,
                TypeName = x.TypeName,
                Url = x.Permalink,
                ValidFrom = x.ValidFrom,
                VersionId = x.VersionId
            }).ToList();
            var rootChapters = Array.Empty<DocumentChapter>();
            // Chapters are objects shared with the list, so a child attached here still gets its
            // own children later, whatever the input order. For example, with A whose path is [X]
            // and B whose path is [X, A], X is not in the list, so A becomes a root and B is added
            // under A.
            foreach (var chapter in list)
            {
                DocumentChapter parent = list.Find(x => x.VersionId == chapter.ParentId);
                if (parent == null)
                {
                    // Builds a new array with the chapter appended, keeping roots in input order.
                    rootChapters = [..ImmutableList.ToImmutableList(rootChapters).Add(chapter)];
                    // A root's parent lies outside the given elements, so its link is cleared.
                    chapter.ParentId = Guid.Empty;
                }
                else
                {
                    // Children are appended in input order, copying the parent's array on each
                    // addition.
                    parent.Chapters = [..ImmutableList.ToImmutableList(parent.Chapters).Add(chapter)];
                }
            }

            return rootChapters;
        }
    }
}
