using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models.Graphic
{
    /// <summary>
    /// Live data for one KPI with its child KPIs and warnings. Unit is the provider's text (kept as
    /// text through the local storage cache), unlike a child's integer unit.
    /// </summary>
    public class LiveDataDto
    {
        public List<ChildKpi> ChildKpis { get; set; } = new();
        public string DisplayName { get; set; }
        /// <summary>
        /// Required: validation rejects a result without an id.
        /// </summary>
        [Required]
        public string Id { get; set; }
        public string TypeId { get; set; }
        public string Unit { get; set; }
        public double? Value { get; set; }
        public List<Warning> Warnings { get; set; } = new();
    }
}
