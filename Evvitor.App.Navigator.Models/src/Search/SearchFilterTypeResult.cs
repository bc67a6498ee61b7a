/*
 * Immutable, init-only record describing a type for search filtering. Its value equality compares
 * the RootPath array by reference, not by content.
 */
using System;

namespace Evvitor.App.Navigator.Models.Search
{
    public record SearchFilterTypeResult
    {
        public string AreaName { get; init; }
        public string ContainerId { get; init; }
        public string FacetName { get; init; }
        public string Name { get; init; }
        public RootPathElement[] RootPath { get; init; }
        public string Type { get; init; }
        public string TypeName { get; init; }
    }
}
