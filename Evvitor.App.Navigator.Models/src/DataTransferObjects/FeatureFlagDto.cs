/*
 * Carries one feature flag, identified only by its Type string.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public record FeatureFlagDto(string Type);
