/*
 * Describes a KPI element by container, version and culture, with nullable ACL and tolerance
 * bounds, a fixed unit string and its root path.
 */
using System;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Graphic
{
    /// <summary>
    /// Record equality compares RootPath by list reference, not by its items, so two elements with
    /// equal paths held in separate lists are unequal.
    /// </summary>
    public record KpiElement
    {
        public double? AclLower { get; init; }
        public double? AclUpper { get; init; }
        public Guid ContainerId { get; init; }
        public string Id { get; init; }
        public int Lcid { get; init; }
        public string Name { get; init; }
        public List<RootPathElement> RootPath { get; init; }
        public double? TolLower { get; init; }
        public double? TolUpper { get; init; }
        public Guid VersionId { get; init; }
        public string ValFixUnit { get; init; }
    }
}
