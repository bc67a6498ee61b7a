/*
 * Keeps its own list of the related elements, empty for null. GetValue limits what it hands out by
 * the last configuration, while GetCount reports every element.
 */
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ViewConfiguration.Models.Data;

/// <summary>
/// The related elements of one property; hands out at most the configured number of them.
/// </summary>
public class RelatedDataProvider(IEnumerable<RelatedElementRef> elements) : IDataProvider
{
    private readonly List<RelatedElementRef> _elements = elements?.ToList() ?? [];
    private DataProviderConfiguration _configuration = DataProviderConfiguration.Default;

    public int GetCount() => _elements.Count;

    public void Configure(DataProviderConfiguration configuration)
        => _configuration = configuration ?? DataProviderConfiguration.Default;

    /// <summary>
    /// A negative MaxItems hands out every element; otherwise the first MaxItems are returned, e.g.
    /// 3 of 5, and 0 gives none.
    /// </summary>
    public IEnumerable<RelatedElementRef> GetValue(IFilterArgs filterArgs = null)
        => _configuration.MaxItems < 0 ? _elements : _elements.Take(_configuration.MaxItems);
}
