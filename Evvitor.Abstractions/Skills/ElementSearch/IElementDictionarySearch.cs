using System.Globalization;
using Evvitor.Abstractions.Models.Element;

namespace Evvitor.Abstractions.Skills.ElementSearch;

/// <summary>
/// Finds the elements contained in an element, read as dictionaries with the fields of TSelect.
/// </summary>
public interface IElementDictionarySearch
{
    ValueTask<IEnumerable<TOut>> SearchContainedWithSelectAsync<TOut, TSelect>(string companyId, Guid storageId, CultureInfo culture, string searchTerm, string containedInElementId, params string[] types)
        where TOut : IElementDictionary
        where TSelect : IElement;
}
