/*
 * Mutable storage entry; FeatureFlags is a set, so duplicate flag names collapse, and starts
 * empty.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public class StorageDto
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string ProductEnvironmentId { get; init; }

    public Uri Url { get; set; }

    public HashSet<string> FeatureFlags { get; init; } = new();
}
