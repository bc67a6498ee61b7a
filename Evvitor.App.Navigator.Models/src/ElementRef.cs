/*
 * Identifies an element by container, version and name, compared by value.
 */
namespace Evvitor.App.Navigator.Models
{
    public record ElementRef(string ContainerId, string VersionId, string Name);
}
