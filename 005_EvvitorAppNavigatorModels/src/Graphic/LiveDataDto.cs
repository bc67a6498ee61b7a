using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models.Graphic
{
    /// <summary>
    /// Live data for one KPI with its child KPIs and warnings. Unit is untyped, unlike a child's
    /// integer unit.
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
        public object Unit { get; set; }
        public double? Value { get; set; }
        public List<Warning> Warnings { get; set; } = new();
    }
}
