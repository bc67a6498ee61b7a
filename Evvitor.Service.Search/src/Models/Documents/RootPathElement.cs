/*
 * One entry of Element.RootPath, a record with init-only properties where Level and ParentLevel
 * are nullable and no ordering between them is enforced.
 */
namespace Evvitor.Service.Search.Models.Documents;

public record RootPathElement
{
    public string Id { get; init; }
    public string Name { get; init; }
    public int? Level { get; init; }
    public int? ParentLevel { get; init; }
    public string Permalink { get; init; }
    public string Stereotype { get; init; }
    public string StereotypeName { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }
    public string VersionId { get; init; }
}
