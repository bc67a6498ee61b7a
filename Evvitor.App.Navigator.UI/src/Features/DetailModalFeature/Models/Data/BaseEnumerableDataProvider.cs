/*
 * Abstract base for detail-modal providers that wrap a sequence, the enumerable counterpart of the
 * single-value base. With no filter or a default filter, GetValue and GetCount use the stored
 * sequence. Otherwise both go through the subclass's GetFilteredValue. GetValue then caps the
 * result at Configuration.MaxValueCount, which GetCount does not apply, so a count can exceed the
 * number of items actually returned.
 */
using System.Text.Json;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public abstract record BaseEnumerableDataProvider<T>: IDetailDataProvider<IEnumerable<T>>
{
    protected readonly IDetailUiInformation _uiInformation;
    private readonly IEnumerable<T> _value;

    protected BaseEnumerableDataProvider(IEnumerable<T> value, IDetailUiInformation uiInformation)
    {
        _value = value;
        _uiInformation = uiInformation;
    }

    public IDetailDataProvider Configure(DataProviderConfiguration configuration) => 
        this with { Configuration = configuration ?? DataProviderConfiguration.Default }; 

    protected DataProviderConfiguration Configuration { get; set; } = DataProviderConfiguration.Default;

    /// <summary>
    /// Count may enumerate the sequence, so a lazy filtered sequence is re-evaluated on each call.
    /// </summary>
    public virtual int GetCount(DetailModalFilterArgs filter = null)
    {
        if (filter == null || filter.IsDefault)
        {
            return GetValueInternal().Count();
        }
        return GetFilteredValue(filter).Count();
    }

    public virtual IEnumerable<T> GetValue(DetailModalFilterArgs filter = null)
    {
        IEnumerable<T> Value;
        if (filter == null || filter.IsDefault)
        {
            Value = GetValueInternal();
        }
        else
        {
            Value = GetFilteredValue(filter);
        }
        // With MaxValueCount 3 and ten items, Take yields the first three. With no limit set, the
        // sequence is returned unchanged.
        return !Configuration.MaxValueCount.HasValue ? Value : Value.Take(Configuration.MaxValueCount.Value);
    }

    protected virtual IEnumerable<T> GetValueInternal() => _value;

    /// <summary>
    /// Same rule as the single-value base: true only for a non-blank display name not matching the
    /// group name, an active filter with non-blank search text, and a case-insensitive substring
    /// hit.
    /// </summary>
    protected bool PropertyMatchesFilter(DetailModalFilterArgs filter)
    {
        // no display name 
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

        return _uiInformation.Property.DisplayName.Contains(
                   filter.SearchText,
                   StringComparison.OrdinalIgnoreCase
               );
    }

    protected abstract IEnumerable<T> GetFilteredValue(DetailModalFilterArgs filter = null);
}
