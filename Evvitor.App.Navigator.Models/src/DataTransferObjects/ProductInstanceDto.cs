/*
 * Carries a product instance's identity, environment and URL; FeatureFlags starts as an empty
 * array, not null.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public class ProductInstanceDto
{
    public string Id { get; init; }

    public string Name { get; init; }

    public string ProductEnvironmentId { get; init; }

    public Uri Url { get; init; }

    public FeatureFlagDto[] FeatureFlags { get; init; } = Array.Empty<FeatureFlagDto>();
}
