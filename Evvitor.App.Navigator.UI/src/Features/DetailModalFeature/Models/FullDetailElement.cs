/*
 * Detail element whose typed properties store their values in the underlying string-keyed
 * dictionary under their own names and read them back through GetValue. GetValue finds the key
 * ignoring case. It then converts the raw entry into the requested type, whether that entry is
 * already typed, a string, a Newtonsoft JToken or a System.Text.Json JsonElement. Entries under
 * CustomProperties hold a JSON string of name/value pairs, and one pair is picked by
 * dataPropertyName. GetAttachments and GetRelatedElements read arrays through the same path and
 * keep non-aggregated entries for one relation name. Lookup or conversion failures yield default
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Models.Documents;
using RelatedElementRef = Evvitor.Service.Search.Models.Documents.RelatedElementRef;
using UserRef = Evvitor.Service.Search.Models.Documents.UserRef;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models
{
    /// <summary>
    /// Holds all properties of a detail element\
    /// Handles the dynamic properties dictionary \
    /// </summary>
    public class FullDetailElement : Dictionary<string, object>, IFullDetailElement
    {
        /// <summary>
        /// Web defaults give camelCase names and case-insensitive property matching when
        /// deserializing custom properties and JsonElement values.
        /// </summary>
        private static readonly JsonSerializerOptions JSON_SERIALIZER_OPTIONS = new(JsonSerializerDefaults.Web);


        public IEnumerable<RelatedElementRef> AggregatedRelations
        {
            get => GetValue<IEnumerable<RelatedElementRef>>(nameof(AggregatedRelations));

            init => this[nameof(AggregatedRelations)] = value;
        }

        public UserRef Author
        {
            get => GetValue<UserRef>(nameof(Author));

            init => this[nameof(Author)] = value;
        }

        public string BpmnType
        {
            get => GetValue<string>(nameof(BpmnType));

            init => this[nameof(BpmnType)] = value;
        }

        public string ConsolidatedTypeName
        {
            get => GetValue<string>(nameof(ConsolidatedTypeName));

            init => this[nameof(ConsolidatedTypeName)] = value;
        }

        public Guid ContainerId
        {
            get => GetValue<Guid>(nameof(ContainerId));

            init => this[nameof(ContainerId)] = value;
        }

        public string Description
        {
            get => GetValue<string>(nameof(Description));

            init => this[nameof(Description)] = value;
        }

        /// <summary>
        /// Prefers the version id and falls back to the container id when VersionId is empty, which
        /// also happens when it was never stored, since GetValue then yields Guid.Empty.
        /// </summary>
        public Guid ElementId => VersionId == Guid.Empty ? ContainerId : VersionId;

        public string HtmlDescription
        {
            get => GetValue<string>(nameof(HtmlDescription));
            init => this[nameof(HtmlDescription)] = value;
        }

        public string Id
        {
            get => GetValue<string>(nameof(Id));

            init => this[nameof(Id)] = value;
        }

        public string ImageUrl
        {
            get => GetValue<string>(nameof(ImageUrl));
            init => this[nameof(ImageUrl)] = value;
        }

        public IEnumerable<Link> Links
        {
            get => GetValue<IEnumerable<Link>>(nameof(Links));

            init => this[nameof(Links)] = value;
        }

        public string Name
        {
            get => GetValue<string>(nameof(Name));

            init => this[nameof(Name)] = value;
        }

        public UserRef Responsible
        {
            get => GetValue<UserRef>(nameof(Responsible));

            init => this[nameof(Responsible)] = value;
        }

        public DateTime? ReviewDate
        {
            get => GetValue<DateTime?>(nameof(ReviewDate));

            init => this[nameof(ReviewDate)] = value;
        }

        public string Type
        {
            get => GetValue<string>(nameof(Type));

            init => this[nameof(Type)] = value;
        }

        public string TypeName
        {
            get => GetValue<string>(nameof(TypeName));

            init => this[nameof(TypeName)] = value;
        }

        public string Url
        {
            get => GetValue<string>(nameof(Url));

            init => this[nameof(Url)] = value;
        }

        public IEnumerable<EvvitorVersion> VersionHistory
        {
            get => GetValue<IEnumerable<EvvitorVersion>>(nameof(VersionHistory));

            init => this[nameof(VersionHistory)] = value;
        }

        public Guid VersionId
        {
            get => GetValue<Guid>(nameof(VersionId));

            init => this[nameof(VersionId)] = value;
        }

        /// <summary>
        /// Reads the array stored under propertyName, or an empty one when absent, and keeps links
        /// whose Property equals relationName exactly, treating a null IsAggregated as not
        /// aggregated.
        /// </summary>
        public List<LinkRef> GetAttachments(string propertyName, string relationName) =>
            (GetValue<LinkRef[]>(propertyName) ?? [])
            .Where(values => values.Property == relationName
                             && (values.IsAggregated ?? false) is false)
            .ToList();

        /// <summary>
        /// Reads the array under the AggregatedRelations key and keeps entries whose Relation
        /// equals relationName exactly and whose IsAggregated is false.
        /// </summary>
        public List<RelatedElementRef> GetRelatedElements(string relationName) =>
            (GetValue<RelatedElementRef[]>(nameof(AggregatedRelations)) ?? [])
            .Where(values => values.Relation == relationName
                             && values.IsAggregated is false)
            .ToList();

        public T GetValue<T>(string propertyName, string dataPropertyName = null)
        {
            // A linear scan ignoring case, so "name" finds an entry stored as "Name". If keys
            // differ only in case, the first in enumeration order wins.
            var key = Keys.FirstOrDefault(k => k.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
            if (key == null)
            {
                return default;
            }

            var value = this[key];
            // The CustomProperties entry must be a JSON string. A non-string value, malformed JSON
            // or a null array throws inside the try and yields default.
            if (key.Equals("CustomProperties", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var customProperties = JsonSerializer.Deserialize<CustomPropertyValue[]>((string)value, JSON_SERIALIZER_OPTIONS);
                    // Takes the first custom property whose Name equals dataPropertyName ignoring
                    // case. No match leaves value null, which returns default below.
                    value = Array.Find(customProperties, x => x.Name?.Equals(dataPropertyName,
                                                                  StringComparison.OrdinalIgnoreCase) ??
                                                              false)
                        ?.Value;
                }
                catch
                {
                    return default;
                }
            }

            if (value == null)
            {
                return default;
            }

            try
            {
                // Arms are tried in order. A value already of type T is returned as is, and any
                // value becomes its ToString for a string target. Strings go to Guid.TryParse for
                // Guid targets, and to TryParseBool for bool and bool? targets. String-typed
                // JTokens and JsonElements get the same TryParseBool attempt before the general
                // ToObject/Deserialize arms. A plain string that fails its parse matches no later
                // arm and gives default.
                T result = value switch
                {
                    T tValue                                      => tValue,
                    _ when typeof(T)                  == typeof(string) => (T)(object)value.ToString(),
                    string s when typeof(T)           == typeof(Guid) && Guid.TryParse(s, out var guid)            => (T)(object)guid,
                    string s when (typeof(T)          == typeof(bool) || typeof(T) == typeof(bool?)) &&
                                  s.TryParseBool(out var boolValue) == true => (T)(object)boolValue,
                    JToken { Type: JTokenType.String } jToken when (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?)) &&
                                  jToken.ToObject<string>().TryParseBool(out var tokenBool) == true => (T)(object)tokenBool,
                    JToken                jToken            => jToken.ToObject<T>(),
                    JsonElement { ValueKind: JsonValueKind.String } jsonElement when (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?)) &&
                                  JsonSerializer.Deserialize<string>(jsonElement, JSON_SERIALIZER_OPTIONS).TryParseBool(out var elementBool) == true => (T)(object)elementBool,
                    JsonElement jsonElement => JsonSerializer.Deserialize<T>(jsonElement, JSON_SERIALIZER_OPTIONS),
                    _                                          => default
                };
                return result;
            }
            catch
            {
                // Exceptions from ToObject or Deserialize on incompatible JSON end here as
                // default.
                return default;
            }
        }


        /// <summary>
        /// True whenever a key matches ignoring case, even if its value is null, while GetValue
        /// would then return default.
        /// </summary>
        public bool HasValue(string propertyName)
        {
            return Keys.FirstOrDefault(k => k.Equals(propertyName, StringComparison.OrdinalIgnoreCase)) != null;
        }
    }
}
