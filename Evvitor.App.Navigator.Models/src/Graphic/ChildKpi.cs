/*
 * A child KPI reading with its display name, nullable integer unit, nullable value and warnings;
 * only Id carries a Required annotation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models.Graphic
{
    public class ChildKpi
    {
        public string DisplayName { get; set; }
        [Required]
        public string Id { get; set; }
        public string TypeId { get; set; }
        public int? Unit { get; set; }
        public double? Value { get; set; }
        /// <summary>
        /// Starts as an empty list, so code that reads it before anything is assigned does not find
        /// null.
        /// </summary>
        public List<Warning> Warnings { get; set; } = new List<Warning>();
    }
}
