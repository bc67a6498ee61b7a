/*
 * Abstract base for detail-modal providers that wrap a single value of type T together with UI
 * information about its property. GetValue returns the stored value when no filter or a default
 * filter is given. Otherwise it defers to the subclass's GetFilteredValue. GetCount is left wholly
 * to subclasses. Configure returns a modified copy of the record and leaves the current instance
 * unchanged.
 */
using System.Text.Json;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public abstract record BaseDataProvider<T>: IDetailDataProvider<T>
{
    protected readonly IDetailUiInformation _uiInformation;
    private readonly T _value;

    protected BaseDataProvider(T value, IDetailUiInformation uiInformation)
    {
        _value = value;
        _uiInformation = uiInformation;
    }

    /// <summary>
    /// A null configuration falls back to Default, so Configuration is never null on the returned
    /// copy.
    /// </summary>
    public IDetailDataProvider Configure(DataProviderConfiguration configuration) => 
        this with { Configuration = configuration ?? DataProviderConfiguration.Default }; 

    protected DataProviderConfiguration Configuration { get; set; } = DataProviderConfiguration.Default;

    public virtual T GetValue(DetailModalFilterArgs filter = null)
    {
        if (filter == null || filter.IsDefault)
        {
            return GetValueInternal();
        }
        return GetFilteredValue(filter);
    }

    protected virtual T GetValueInternal() => _value;

    /// <summary>
    /// True only when all of these hold: the property has a non-blank display name,
    /// PropertyNameMatchesGroupName is false, the filter is active, and its non-blank search text
    /// occurs in the display name ignoring case. For example, search text "stat" matches display
    /// name "Status".
    /// </summary>
    protected bool PropertyMatchesFilter(DetailModalFilterArgs filter)
    {
        // no display name or impossible to match
        if (string.IsNullOrWhiteSpace(_uiInformation?.Property?.DisplayName) ||
            _uiInformation.PropertyNameMatchesGroupName)
        {
            return false;
        }

        // not filtering
        if (filter == null || filter.IsDefault)
        {
            return false;
        }

        // filtering for empty
        if (string.IsNullOrWhiteSpace(filter.SearchText))
        {
            return false;
        }
        return _uiInformation.Property.DisplayName.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase);
    }

    public abstract int GetCount(DetailModalFilterArgs filter = null);
    protected abstract T GetFilteredValue(DetailModalFilterArgs filter = null);
}
