/*
 * Loads detail data for an element from the search service: the full detail document, its release
 * history, its sibling graphics elements and the view configuration for its type. Company and
 * storage ids come from the Fluxor global state, except in the sibling query, which takes them as
 * arguments. Each method builds search options, awaits the search client and checks the result's
 * Success flag. Failures are logged and returned as null or an empty collection, so callers test
 * the return value rather than catching errors from these checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.Extensions.Logging;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Services;

public class DetailsService : IDetailsService
{
    private readonly IState<GlobalState> _globalState;
    private readonly ILogger<DetailsService> _logger;
    private readonly ISearchClient _searchClient;

    public DetailsService(IState<GlobalState> globalState,
                          ILogger<DetailsService> logger,
                          ISearchClient searchClient)
    {
        _globalState = globalState;
        _logger = logger;
        _searchClient = searchClient;
    }

    /// <summary>
    /// Accepts either a version id or a container id. The filter matches the document with that
    /// VersionId, or the current version of the container with that ContainerId. The element id and
    /// both ids from the state must be set before any request is made.
    /// </summary>
    public async Task<IFullDetailElement?> GetDetailElement(Guid elementId)
    {
        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;

        if (elementId == Guid.Empty)
        {
            _logger.LogError("VersionId is empty, cannot request details element.");

            return null;
        }

        if (string.IsNullOrWhiteSpace(companyId) || string.IsNullOrWhiteSpace(tenantId))
        {
            _logger.LogError("Application is not in a state to load the details element.");

            return null;
        }

        // IsCurrentVersion is cleared because the first branch of the filter must also match
        // versions that are not current, so the version rule is carried by the filter alone.
        var options = new DetailElementSearchOptions(companyId, tenantId)
        {
            Filter = $"((VersionId eq '{elementId}') or (ContainerId eq '{elementId}' and IsCurrentVersion eq true))",
            IsCurrentVersion = null
        };

        var searchResult = await _searchClient.GetElementWithSelection<FullDetailElement, Element>(options);

        if (!searchResult.Success || searchResult.Content == null)
        {
            _logger.LogError(searchResult.Error, "There was an error when requesting the details element.");

            return null;
        }

        if (searchResult.Content.Values.Count == 0)
        {
            _logger.LogWarning("There was no details element found.");
            return null;
        }

        // Only the first hit is returned. If both filter branches match different documents, the
        // search result order decides which one comes back.
        return searchResult.Content.Values[0].Document;
    }

    /// <summary>
    /// Returns at most 100 versions of a container, newest first by Version, and only documents
    /// with at least one non-null VersionHistory entry. Unlike the detail lookup, it does not check
    /// the company or storage id before searching. The culture comes from
    /// CultureInfo.CurrentCulture rather than from the global state.
    /// </summary>
    public async Task<IImmutableList<ReleaseHistoryElement>> GetReleaseHistoryElements(Guid containerId)
    {
        if (containerId == Guid.Empty)
        {
            _logger.LogWarning("There was no valid containerId provided.");

            return ImmutableList<ReleaseHistoryElement>.Empty;
        }

        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;

        var options = new EvvitorSearchOptions()
        {
            CompanyId = companyId,
            Tenant = tenantId,
            Lcid = CultureInfo.CurrentCulture.LCID,
            IsCurrentVersion = false,
            OnlyCurrentVersions = false,
            Size = 100,
            Mode = ViewMode.ReleaseHistory,
            OrderBy = "Version desc",
            Filter = $"VersionHistory/any(x: x ne null) and ContainerId eq '{containerId}'"
        };

        var searchResult = await _searchClient.GetSearchResultAsync<ReleaseHistoryElement>(options);

        if (!searchResult.Success)
        {
            _logger.LogError(searchResult.Error, "There was an error when requesting the release history elements.");

            return ImmutableList<ReleaseHistoryElement>.Empty;
        }

        return searchResult.Content.Values.Select(x => x.Document).ToImmutableList();
    }

    /// <summary>
    /// Returns up to 1000 graphics elements whose parent has the given container id, using the
    /// caller's company and storage ids instead of the global state.
    /// </summary>
    public async Task<ICollection<GraphicsDetailElement>> GetSiblingDetailElements(Guid containerId, string? companyId, string? tenantId)
    {
        if (containerId == Guid.Empty)
        {
            _logger.LogError("ContainerId is empty, cannot request details element.");

            return [];
        }

        if (string.IsNullOrWhiteSpace(companyId) || string.IsNullOrWhiteSpace(tenantId))
        {
            _logger.LogError("Application is not in a state to load the sibling elements.");

            return [];
        }

        var options = new DetailElementSearchOptions(companyId, tenantId)
        {
            Filter = $"(ParentElement/ContainerId eq '{containerId}')",
            Size = 1000
        };

        var searchResult = await _searchClient.GetElementWithSelection<GraphicsDetailElement>(options);

        if (!searchResult.Success || searchResult.Content == null)
        {
            _logger.LogError(searchResult.Error, "There was an error when requesting the sibling elements.");
            return [];
        }

        return searchResult.Content.Values.Select(x => x.Document).ToList();
    }

    /// <summary>
    /// Passes the element type through unchecked, with the LCID of the culture held in the global
    /// state.
    /// </summary>
    public async Task<IViewConfiguration?> GetViewConfiguration(string? elementType)
    {
        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;
        var lcid = _globalState.Value.CurrentCulture.LCID;

        var searchResult = await _searchClient.GetViewConfiguration(companyId, tenantId, elementType, lcid, true);

        if (!searchResult.Success || searchResult.Content is null)
        {
            _logger.LogError(searchResult.Error, "There was an error when requesting the view configuration.");

            return null;
        }

        return searchResult.Content;
    }
}
