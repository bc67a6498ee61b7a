/*
 * Carries init-only user search criteria by name, email and search mode.
 */
namespace Evvitor.App.Navigator.Models;

public class FindUsersQueryModel
{
    public string? Email { get; init; }
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    public SearchMode Mode { get; init; }
}
