/*
 * Feature flag lookup: returns the set of activated feature names or checks a single name.
 */
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

namespace Evvitor.App.Navigator.UI.Services;

public interface IFeatureService
{
    HashSet<string> GetActivatedFeatures();
    bool IsActivated(string featureName);
}
