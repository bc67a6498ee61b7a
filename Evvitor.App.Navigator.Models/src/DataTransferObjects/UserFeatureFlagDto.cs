/*
 * Pairs a feature flag id with whether it is active; both are fixed at construction.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public class UserFeatureFlagDto
{
    public UserFeatureFlagDto(string featureFlagId, bool isActive)
    {
        FeatureFlagId = featureFlagId;
        IsActive = isActive;
    }

    public string FeatureFlagId { get; init; }

    public bool IsActive { get; init; }
}
