/*
 * Base stereotype data: optional id, display name and type strings.
 */
#nullable enable
namespace Evvitor.App.Navigator.Models;

public class StereotypeBase
{
    public string? StereotypeId { get; set; }
    public string? StereotypeName { get; set; }
    public string? Type { get; set; }
}
