/*
 * Carries an optional maximum value count; Default leaves it null.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record DataProviderConfiguration(int? MaxValueCount = null)
{
    public static DataProviderConfiguration Default => new DataProviderConfiguration();
}
