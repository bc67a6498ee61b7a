/*
 * Immutable user record whose properties are all optional. Record equality compares all four
 * values.
 */
namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record User
{
    public string? Id { get; init; }
    public string? Name { get; init; }
    public string? Email { get; init; }
    public string? Initials { get; init; }
}
