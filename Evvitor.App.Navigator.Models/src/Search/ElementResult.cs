/*
 * Carries one search hit as a mutable bag of properties that Json.NET serializes: strings, dates,
 * ids, user and element references, and collections. The only logic is in the default values given
 * to the collection properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.Search
{
    public class ElementResult
    {
        /// <summary>
        /// The property initializers run before this empty body, so each new instance already
        /// starts with empty, non-null collections.
        /// </summary>
        public ElementResult()
        {
        }
        public string Area { get; set; }
        public string AreaName { get; set; }
        public UserRef Author { get; set; }

        public string BpmnType { get; set; }

        /// <summary>
        /// A non-nullable DateTime left unset stays at DateTime.MinValue. The nullable dates below
        /// (ReleasedOn, ValidFrom, ValidUntil) can use null to mean absent.
        /// </summary>
        public DateTime ChangedOn { get; set; }

        public bool CompressedEditorSvgExists { get; set; }

        public ConsolidatedType ConsolidatedType { get; set; }
        public string ConsolidatedTypeName { get; set; }

        public Guid ContainerId { get; set; }

        public DateTime CreatedOn { get; set; }

        public string Description { get; set; }

        public string Facet { get; set; }
        public string FacetName { get; set; }

        public string Goals { get; set; }

        public string HtmlDescription { get; set; }

        public string Id { get; set; }

        public string ImageUrl { get; set; }

        public string Name { get; set; }

        public string Permalink { get; set; }

        public string ReasonForRevision { get; set; }

        public DateTime? ReleasedOn { get; set; }

        public UserRef Responsible { get; set; }

        public RootPathElement[] RootPath { get; set; }

        public string Scope { get; set; }

        public string State { get; set; }
        public string StateName { get; set; }

        public string Stereotype { get; set; }
        public string StereotypeName { get; set; }

        public string SurrogateKey { get; set; }


        public string Tenant { get; set; }

        public string Type { get; set; }
        public string TypeName { get; set; }

        public string UniqueId { get; set; }

        public string UserEmail { get; set; }

        public string UserFirstName { get; set; }

        public string UserLastName { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidUntil { get; set; }
        /// <summary>
        /// This and the other array properties start as Array.Empty, so they can be enumerated
        /// without a null check unless null is assigned. Sharing one cached zero-length array is
        /// harmless because it cannot be changed.
        /// </summary>
        public ElementRef[] Locations { get; set; } = Array.Empty<ElementRef>();

        public string Version { get; set; }
        public string[] Keyphrases { get; set; } = Array.Empty<string>();
        public ElementRef[] Organizations { get; set; } = Array.Empty<ElementRef>();
        public UserRef[] Participants { get; set; } = Array.Empty<UserRef>();
        public UserRef[] QualityManagers { get; set; } = Array.Empty<UserRef>();
        public ElementRef[] Roles { get; set; } = Array.Empty<ElementRef>();

        public UserRef[] SecondaryAuthors { get; set; } = Array.Empty<UserRef>();
        public ElementRef[] Tags { get; set; } = Array.Empty<ElementRef>();
        public string[] TypeOfChange { get; set; } = Array.Empty<string>();
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid VersionId { get; set; }
        public EvvitorVersion[] VersionHistory { get; set; } = Array.Empty<EvvitorVersion>();
        /// <summary>
        /// For an array target, the collection expression [] gives an empty array, the same effect
        /// as Array.Empty.
        /// </summary>
        public Attachment[] AggregatedLinks { get; set; } = [];
        /// <summary>
        /// Typed as IEnumerable, so it may hold a lazy sequence, and enumerating it again re-runs
        /// whatever query was assigned.
        /// </summary>
        public IEnumerable<RelatedElementRef> AggregatedRelations { get; set; } = Enumerable.Empty<RelatedElementRef>();
    }
}
