using System.Globalization;
using Evvitor.Abstractions.Models.Element;

namespace Evvitor.Abstractions.Skills.ElementSearch;

/// <summary>
/// Finds current element versions of a storage by name or by container id.
/// </summary>
public interface IAsyncElementSearch
{
    ValueTask<IEnumerable<IElement>> SearchAsync(string companyId, Guid storageId, CultureInfo culture, string searchTerm, params string[] types);

    ValueTask<IEnumerable<IElement>> SearchByIdentifiersAsync(string companyId, Guid storageId, CultureInfo culture, IEnumerable<Guid> elementContainerIds);

    ValueTask<IEnumerable<T>> SearchByIdentifiersAsync<T>(string companyId, Guid storageId, CultureInfo culture, IEnumerable<Guid> elementContainerIds) where T : IElement;
}
