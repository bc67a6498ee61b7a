/*
 * Reports the feature flags of the current storage from the global state, using an empty set when
 * no storage is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

namespace Evvitor.App.Navigator.UI.Services;

public class FeatureService : IFeatureService
{
    private readonly IState<GlobalState> _globalState;

    public FeatureService(IState<GlobalState> globalState)
    {
        _globalState = globalState;
    }

    public HashSet<string> GetActivatedFeatures()
    {
        return _globalState.Value.UserInfo?.CurrentStorage?.FeatureFlags ?? [];
    }

    public bool IsActivated(string featureName)
    {
        // Matches names ignoring case, so "Export" and "export" count as the same flag, whatever
        // comparer the set itself uses.
        return GetActivatedFeatures().Contains(featureName, StringComparer.OrdinalIgnoreCase);
    }
}
