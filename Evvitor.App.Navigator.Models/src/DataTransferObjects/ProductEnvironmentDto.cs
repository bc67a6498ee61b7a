/*
 * Carries a product environment, identified only by its Id string.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public class ProductEnvironmentDto
{
    public string Id { get; init; }
}
