/*
 * Holds a user's email, id and name, each defaulting to an empty string.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

public class UserDto
{
    public string Email { get; init; } = string.Empty;
    public string Id { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
}
