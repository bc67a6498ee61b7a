/*
 * Positional record extending the base ElementRef with a Sorting integer; the other three values
 * pass to the base.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    public record ContainingElementRef(string ContainerId, string VersionId, string Name, int Sorting) : 
                Evvitor.Base.Contracts.Models.Documents.ElementRef(ContainerId, VersionId, Name);
}
