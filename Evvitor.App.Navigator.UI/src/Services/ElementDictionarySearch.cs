/*
 * Searches for elements of the given types that lie inside one containing element, through the
 * injected search client, and returns the selected documents. The company, the storage id as
 * tenant and the culture's LCID scope the query, a blank term becomes the wildcard "*", and a
 * failed response collapses to an empty result.
 */
using Evvitor.Abstractions.Models.Element;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Services
{
  public class ElementDictionarySearch : IElementDictionarySearch
  {
    private readonly ISearchClient _searchClient;

    public ElementDictionarySearch(ISearchClient _searchClient)
    {
      this._searchClient = _searchClient;
    }

    /// <summary>
    /// containedInElementId is lowercased before it becomes a filter, so a null id throws
    /// NullReferenceException; the types array is passed to the Type field filter as given, even
    /// when empty.
    /// </summary>
    public async ValueTask<IEnumerable<TOut>> SearchContainedWithSelectAsync<TOut, TSelect>(string companyId, Guid storageId, CultureInfo culture, string searchTerm, string containedInElementId, params string[] types)
      where TOut : IElementDictionary
      where TSelect : IElement
    {
      // At most 1000 results, current versions only, ordered by name.
      var searchOptions = new EvvitorSearchOptions
      {
        CompanyId = companyId,
        Lcid = culture.LCID,
        Size = 1000,
        Tenant = storageId.ToString(),
        IsCurrentVersion = true,
        OrderBy = "Name",
        SearchText = string.IsNullOrWhiteSpace(searchTerm) ? "*" : searchTerm,
      }.AppendAnyContainingElementsFilter(containedInElementId.ToLowerInvariant(), LogicalOperator.And
            ).AppendFieldFilter("Type", types);

      // TSelect selects the element fields that the client maps into each TOut document.
      var result = await _searchClient.GetElementWithSelection<TOut, TSelect>(searchOptions);

      // A failed or empty response yields an empty sequence, never null.
      if (!result.Success || result.Content == null)
      {
        return Array.Empty<TOut>();
      }

      // Lazy projection; it is evaluated each time the caller enumerates it.
      return result.Content.Values.Select(x => x.Document);
    }
  }
}
