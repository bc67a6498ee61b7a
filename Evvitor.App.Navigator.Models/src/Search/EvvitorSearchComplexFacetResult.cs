/*
 * Holds one facet bucket whose value is a structured object. The response's "value" field holds
 * JSON text, and the internal ValueString property parses it into Value when reading and
 * serializes Value back when writing.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSearchComplexFacetResult<TValue>
    {
        public long? Count { get; set; }

        public EvvitorSearchFacetType FacetType { get; set; }

        public TValue From { get; set; }

        public TValue To { get; set; }

        [JsonIgnore]
        public TValue Value { get; set; }

        [JsonProperty(PropertyName = "value")]
        internal string ValueString
        {
            get => JsonConvert.SerializeObject(Value);
            set => Value = JsonConvert.DeserializeObject<TValue>(value);
        }
    }
}
