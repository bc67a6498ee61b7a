/*
 * The JSON request body for fetching live data, naming KPI instances, a date range given as
 * strings, filters and a culture.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.Graphic
{
    public class LiveDataRequestBody
    {
        [JsonProperty("endDate")]
        public string EndDate { get; init; }
        /// <summary>
        /// Filters are a sequence of pairs, not a dictionary, so the same key can appear more than
        /// once.
        /// </summary>
        [JsonProperty("filters")] 
        public IEnumerable<KeyValuePair<string, string>> Filters { get; init; }
        [JsonProperty("kpiInstanceIds")]
        public List<string> KpiInstanceIds { get; init; }
        /// <summary>
        /// Lcid is an int, so it is always written; 0 is sent when nothing is set.
        /// </summary>
        [JsonProperty("lcid")]
        public int Lcid { get; init; }
        [JsonProperty("startDate")]
        public string StartDate { get; init; }
    }
}
