using System.ComponentModel.DataAnnotations;
using c = System.Text.Json.Serialization;
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// A responsible model.
/// </summary>
public record ResponsibleDto()
{
    /// <summary>
    /// The display name of the responsible.
    /// </summary>
    [MaxLength(100)]
    public string Name { get; init; } = string.Empty;
}
