/*
 * Plain settable record that identifies a journal element by container, version, name and sort
 * position.
 */
#nullable disable

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record JournalElementReference
{
    public string ContainerId { get; set; }
    public string Name { get; set; }
    public int Sorting { get; set; }
    public string VersionId { get; set; }
}
