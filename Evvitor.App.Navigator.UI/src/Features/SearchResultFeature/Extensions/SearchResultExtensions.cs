/*
 * Turns search-service results into the models the navigator UI binds to. Facet results become
 * per-area groups of consolidated types. Element documents of three shapes (full element results,
 * overview-widget entries and evaluation-widget entries) become UiElement records through public
 * overloads. Each element overload also builds that element's version history with the private
 * per-version helpers, so one UiElement carries its older and newer versions. The list overloads
 * replace missing documents before any conversion, because every single-item overload reads
 * Document directly.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;

public static class SearchResultExtensions
{
    /// <summary>
    /// Groups facet entries by area key, one AggregatedFacetInfo per area, with that area's
    /// consolidated types nested inside. The area name comes from the first entry in each group.
    /// Entries sharing a consolidated type key are not merged, so each one yields its own nested
    /// entry. An empty list gives an empty result, and a null list throws from GroupBy. Groups and
    /// nested types are both sorted by their display Name, and every group starts unselected.
    /// </summary>
    public static List<AggregatedFacetInfo> ToAggregatedFacetInfos(this List<EvvitorSearchComplexFacetResult<ConsolidatedTypeFacet>> source, bool includeCounts = false)
    {
        return source.GroupBy(x => x.Value.AreaKey).Select(x => new AggregatedFacetInfo
        {
            FacetId = x.Key,
            Name = x.First().Value.AreaName,
            Count = includeCounts ? x.Sum(y => y.Count) : null,
            ConsolidatedTypes = x.Select(y => new ConsolidatedType
            {
                Key = y.Value.ConsolidatedTypeKey,
                Name = includeCounts ? $"{y.Value.ConsolidatedTypeName} ({y.Count})" : y.Value.ConsolidatedTypeName,
                AreaKey = y.Value.AreaKey,
                AreaName = y.Value.AreaName,
                StereotypeKey = y.Value.StereoTypeKey,
                TypeKey = y.Value.TypeKey,
                TypeName = y.Value.TypeName
            }).OrderBy(z => z.Name).ToList(),
            IsSelected = false
        }).OrderBy(x => x.Name).ToList();
    }

    /// <summary>
    /// Maps a bare element result, one with no search hit around it, to a UiElement. No highlight
    /// text exists here, so the ninth constructor argument, the one the search-hit overloads fill
    /// with highlights, is passed as null.
    /// </summary>
    public static UiElement ToUiElement(this ElementResult result)
    {
        var containerId = result.ContainerId;
        var versionId = result.VersionId;

        var id = result.Id;
        var uniqueId = result.UniqueId;
        var name = result.Name;
        var userFirstName = result.UserFirstName;
        var userLastName = result.UserLastName;
        var userEmail = result.UserEmail;
        var description = result.Description;
        var areaName = result.AreaName;
        var facetName = result.FacetName;
        var version = result.Version;
        var state = result.State;
        var stateName = result.StateName;
        var type = result.Type;
        var typeName = result.TypeName;
        var stereotypeName = result.StereotypeName;
        var consolidatedTypeName = result.ConsolidatedTypeName;
        var author = result.Author;
        var responsible = result.Responsible;
        var createdOn = result.CreatedOn;
        var changedOn = result.ChangedOn;
        var validFrom = result.ValidFrom;
        var validUntil = result.ValidUntil;
        var releasedOn = result.ReleasedOn;
        var permalink = result.Permalink;
        var imageUrl = result.ImageUrl;
        // Keeps only links whose Property is "viewerLinks" in any letter case. A null Property
        // fails the test through the ?? false. Sorting by Title and then Url gives a stable order
        // when titles repeat.
        var viewerLinks = result.AggregatedLinks.Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false).OrderBy(x => x.Title).ThenBy(x => x.Url).ToArray();
        var keyphrases = result.Keyphrases;
        // A missing root path becomes an empty list, so consumers never see null here.
        var rootPath = result.RootPath?.ToList() ?? [];
        var typeOfChange = result.TypeOfChange;
        // Builds the version history with the private helper below. It returns newest first, and
        // it returns an empty list when VersionHistory is null.
        var otherVersions = ToUiElements(result, result.VersionHistory);
        var bpmnType = result.BpmnType;
        var compressedEditorSvgExists = result.CompressedEditorSvgExists;
        var surrogateKey = result.SurrogateKey;

        return new UiElement(containerId,
                             versionId,
                             id,
                             uniqueId,
                             name,
                             userFirstName,
                             userLastName,
                             userEmail,
                             null,
                             description,
                             areaName,
                             facetName,
                             version,
                             state,
                             stateName,
                             type,
                             typeName,
                             stereotypeName,
                             consolidatedTypeName,
                             author,
                             responsible,
                             createdOn,
                             changedOn,
                             validFrom,
                             validUntil,
                             releasedOn,
                             permalink,
                             imageUrl,
                             viewerLinks,
                             keyphrases,
                             rootPath,
                             typeOfChange,
                             otherVersions,
                             bpmnType,
                             compressedEditorSvgExists,
                             surrogateKey);
    }

    /// <summary>
    /// Same mapping as the ElementResult overload, but it reads from the hit's Document and also
    /// carries the search highlights. Document must not be null, which is why the list overload
    /// fills in empty documents first.
    /// </summary>
    public static UiElement ToUiElement(this EvvitorSearchResult<ElementResult> result)
    {
        var containerId = result.Document.ContainerId;
        var versionId = result.Document.VersionId;

        var id = result.Document.Id;
        var uniqueId = result.Document.UniqueId;
        var name = result.Document.Name;
        var userFirstName = result.Document.UserFirstName;
        var userLastName = result.Document.UserLastName;
        var userEmail = result.Document.UserEmail;
        var description = result.Document.Description;
        var areaName = result.Document.AreaName;
        var facetName = result.Document.FacetName;
        var version = result.Document.Version;
        var state = result.Document.State;
        var stateName = result.Document.StateName;
        var type = result.Document.Type;
        var typeName = result.Document.TypeName;
        var stereotypeName = result.Document.StereotypeName;
        var consolidatedTypeName = result.Document.ConsolidatedTypeName;
        var author = result.Document.Author;
        var responsible = result.Document.Responsible;
        var createdOn = result.Document.CreatedOn;
        var changedOn = result.Document.ChangedOn;
        var validFrom = result.Document.ValidFrom;
        var validUntil = result.Document.ValidUntil;
        var releasedOn = result.Document.ReleasedOn;
        var permalink = result.Document.Permalink;
        var imageUrl = result.Document.ImageUrl;
        var viewerLinks = result.Document.AggregatedLinks.Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false).OrderBy(x => x.Title).ThenBy(x => x.Url).ToArray();
        var keyphrases = result.Document.Keyphrases;
        var rootPath = result.Document.RootPath?.ToList() ?? [];
        var typeOfChange = result.Document.TypeOfChange;
        var otherVersions = ToUiElements(result.Document, result.Document.VersionHistory);
        var bpmnType = result.Document.BpmnType;
        var compressedEditorSvgExists = result.Document.CompressedEditorSvgExists;
        var surrogateKey = result.Document.SurrogateKey;

        // Null or empty highlights give null, not an empty string. Otherwise every fragment of
        // every entry is joined with "...", e.g. entries holding ["a"] and ["b","c"] give
        // "a...b...c", in the order the collection enumerates them.
        var highlights = (result.Highlights?.Count ?? 0) == 0 ? null : string.Join("...", result.Highlights.SelectMany(x => x.Value));

        return new UiElement(containerId,
                             versionId,
                             id,
                             uniqueId,
                             name,
                             userFirstName,
                             userLastName,
                             userEmail,
                             highlights,
                             description,
                             areaName,
                             facetName,
                             version,
                             state,
                             stateName,
                             type,
                             typeName,
                             stereotypeName,
                             consolidatedTypeName,
                             author,
                             responsible,
                             createdOn,
                             changedOn,
                             validFrom,
                             validUntil,
                             releasedOn,
                             permalink,
                             imageUrl,
                             viewerLinks,
                             keyphrases,
                             rootPath,
                             typeOfChange,
                             otherVersions,
                             bpmnType,
                             compressedEditorSvgExists,
                             surrogateKey);
    }

    /// <summary>
    /// Maps an evaluation-widget hit. This document shape supplies far fewer fields, so user,
    /// description, area, facet, version, state, stereotype and keyphrase positions are passed as
    /// null. The editor-SVG flag is false and the surrogate key is null.
    /// </summary>
    public static UiElement ToUiElement(this EvvitorSearchResult<EvaluationWidgetElementDto> result)
    {
        var containerId = result.Document.ContainerId;
        var versionId = result.Document.VersionId;

        var id = result.Document.Id;
        var uniqueId = result.Document.UniqueId;
        var name = result.Document.Name;
        var stateName = result.Document.StateName;
        var type = result.Document.Type;
        var typeName = result.Document.TypeName;
        var consolidatedTypeName = result.Document.ConsolidatedTypeName;
        var author = result.Document.Author;
        var responsible = result.Document.Responsible;
        var validFrom = default(DateTime?);
        // Created and changed dates are not read from this document. They are left at
        // default(DateTime), which is DateTime.MinValue, because those parameters are
        // non-nullable. The valid-from and valid-until dates stay null.
        var createdOn = default(DateTime);
        var changedOn = default(DateTime);
        var validUntil = default(DateTime?);
        var releasedOn = result.Document.ReleasedOn;
        var permalink = result.Document.Permalink;
        var imageUrl = result.Document.ImageUrl;
        var viewerLinks = result.Document.AggregatedLinks.Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false).OrderBy(x => x.Title).ThenBy(x => x.Url).ToArray();
        var rootPath = result.Document.RootPath?.ToList() ?? [];
        var typeOfChange = result.Document.TypeOfChange;
        var otherVersions = ToUiElements(result.Document, result.Document.VersionHistory);
        var bpmnType = result.Document.BpmnType;

        var highlights = (result.Highlights?.Count ?? 0) == 0 ? null : string.Join("...", result.Highlights.SelectMany(x => x.Value));

        return new UiElement(containerId,
                             versionId,
                             id,
                             uniqueId,
                             name,
                             null,
                             null,
                             null,
                             highlights,
                             null,
                             null,
                             null,
                             null,
                             null,
                             stateName,
                             type,
                             typeName,
                             null,
                             consolidatedTypeName,
                             author,
                             responsible,
                             createdOn,
                             changedOn,
                             validFrom,
                             validUntil,
                             releasedOn,
                             permalink,
                             imageUrl,
                             viewerLinks,
                             null,
                             rootPath,
                             typeOfChange,
                             otherVersions,
                             bpmnType,
                             false,
                             null);
    }

    /// <summary>
    /// Maps an overview-widget hit with the same reduced field set as the evaluation overload. The
    /// one difference is that created and changed dates are taken from the document here, not left
    /// at their default.
    /// </summary>
    public static UiElement ToUiElement(this EvvitorSearchResult<OverviewWidgetElementDto> result)
    {
        var containerId = result.Document.ContainerId;
        var versionId = result.Document.VersionId;

        var id = result.Document.Id;
        var uniqueId = result.Document.UniqueId;
        var name = result.Document.Name;
        var stateName = result.Document.StateName;
        var type = result.Document.Type;
        var typeName = result.Document.TypeName;
        var consolidatedTypeName = result.Document.ConsolidatedTypeName;
        var author = result.Document.Author;
        var responsible = result.Document.Responsible;
        var validFrom = default(DateTime?);
        var createdOn = result.Document.CreatedOn;
        var changedOn = result.Document.ChangedOn;
        var validUntil = default(DateTime?);
        var releasedOn = result.Document.ReleasedOn;
        var permalink = result.Document.Permalink;
        var imageUrl = result.Document.ImageUrl;
        var viewerLinks = result.Document.AggregatedLinks.Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false).OrderBy(x => x.Title).ThenBy(x => x.Url).ToArray();
        var rootPath = result.Document.RootPath?.ToList() ?? [];
        var typeOfChange = result.Document.TypeOfChange;
        var otherVersions = ToUiElements(result.Document, result.Document.VersionHistory);
        var bpmnType = result.Document.BpmnType;

        var highlights = (result.Highlights?.Count ?? 0) == 0 ? null : string.Join("...", result.Highlights.SelectMany(x => x.Value));

        return new UiElement(containerId,
                             versionId,
                             id,
                             uniqueId,
                             name,
                             null,
                             null,
                             null,
                             highlights,
                             null,
                             null,
                             null,
                             null,
                             null,
                             stateName,
                             type,
                             typeName,
                             null,
                             consolidatedTypeName,
                             author,
                             responsible,
                             createdOn,
                             changedOn,
                             validFrom,
                             validUntil,
                             releasedOn,
                             permalink,
                             imageUrl,
                             viewerLinks,
                             null,
                             rootPath,
                             typeOfChange,
                             otherVersions,
                             bpmnType,
                             false,
                             null);
    }

    /// <summary>
    /// Null input yields an empty list. Otherwise each hit with a null Document is given a fresh
    /// ElementResult in place, so the caller's list items are changed before ToUiElement
    /// dereferences Document. ConvertAll keeps the count and order of the input.
    /// </summary>
    public static List<UiElement> ToUiElements(this List<EvvitorSearchResult<ElementResult>> source)
    {
        if (source is null)
        {
            return [];
        }

        foreach (var item in source)
        {
            if (item.Document is null)
            {
                item.Document = new ElementResult();
            }
        }

        return source.ConvertAll(x => x.ToUiElement());
    }

    /// <summary>
    /// Same null handling as the ElementResult list overload: a null list gives an empty list, and
    /// null documents are replaced in the caller's items with a new OverviewWidgetElementDto before
    /// conversion.
    /// </summary>
    public static List<UiElement> ToUiElements(this List<EvvitorSearchResult<OverviewWidgetElementDto>> source)
    {
        if (source is null)
        {
            return [];
        }

        foreach (var item in source)
        {
            if (item.Document is null)
            {
                item.Document = new OverviewWidgetElementDto();
            }
        }

        return source.ConvertAll(x => x.ToUiElement());
    }

    /// <summary>
    /// Same pattern for evaluation-widget hits: a null list gives an empty list, and null documents
    /// become a new EvaluationWidgetElementDto before conversion.
    /// </summary>
    public static List<UiElement> ToUiElements(this List<EvvitorSearchResult<EvaluationWidgetElementDto>> source)
    {
        if (source is null)
        {
            return [];
        }

        foreach (var item in source)
        {
            if (item.Document is null)
            {
                item.Document = new EvaluationWidgetElementDto();
            }
        }

        return source.ConvertAll(x => x.ToUiElement());
    }

    /// <summary>
    /// Callers passing a List bind to the List overload above, since an identity conversion is the
    /// better match. This overload serves other sequences. Select is deferred, so items are
    /// converted only when the result is enumerated, and again on each enumeration.
    /// </summary>
    public static IEnumerable<UiElement> ToUiElements(this IEnumerable<EvvitorSearchResult<ElementResult>> source)
    {
        if (source is null)
        {
            return [];
        }

        return source.Select(x => x.ToUiElement());
    }

    /// <summary>
    /// Unwraps each user facet entry to its UserRef value, keeping order. Facet counts are dropped.
    /// </summary>
    public static List<UserRef> ToUsers(this List<EvvitorSearchComplexFacetResult<UserRef>> users)
    {
        return users.ConvertAll(x => x.Value);
    }

    /// <summary>
    /// Builds one history entry of a full element. Container id, area, facet and type come from the
    /// element, while version id, name, number, state, valid-from date and URL come from the
    /// version. The URL fills the permalink position. Id and unique id stay null, and dates not
    /// carried by a version stay at their defaults. This helper never calls ToUiElements, so
    /// history entries hold no history of their own and nesting stays one level deep.
    /// </summary>
    static UiElement ToUiElement(ElementResult baseResult, EvvitorVersion version)
    {
        return new UiElement(baseResult.ContainerId, version.VersionId, null, null, version.Name, null, null, null, null,
            null, baseResult.AreaName, baseResult.FacetName, version.Version, version.State, version.StateName, baseResult.Type, baseResult.TypeName,
            null, null, null, null, default, default, version.ValidFrom, null, null, version.Url, null, [], null, [], [], null, null, false, null);
    }

    /// <summary>
    /// History entry for an overview-widget element. It is built like the full-element one, except
    /// area and facet are passed as null because this document shape does not supply them.
    /// </summary>
    static UiElement ToUiElement(OverviewWidgetElementDto baseResult, EvvitorVersion version)
    {
        return new UiElement(baseResult.ContainerId, version.VersionId, null, null, version.Name, null, null, null, null,
            null, null, null, version.Version, version.State, version.StateName, baseResult.Type, baseResult.TypeName,
            null, null, null, null, default, default, version.ValidFrom, null, null, version.Url, null, [], null, [], [], null, null, false, null);
    }

    /// <summary>
    /// History entry for an evaluation-widget element. Area, facet, type and type name are all
    /// null, so only the container id comes from the element and the rest comes from the version.
    /// </summary>
    static UiElement ToUiElement(EvaluationWidgetElementDto baseResult, EvvitorVersion version)
    {
        return new UiElement(baseResult.ContainerId, version.VersionId, null, null, version.Name, null, null, null, null,
            null, null, null, version.Version, version.State, version.StateName, null, null,
            null, null, null, null, default, default, version.ValidFrom, null, null, version.Url, null, [], null, [], [], null, null, false, null);
    }

    /// <summary>
    /// A null version array gives an empty list. Otherwise versions are sorted by Version, highest
    /// first, e.g. versions 1, 3, 2 come out as 3, 2, 1, and each one is mapped with the
    /// full-element helper.
    /// </summary>
    static List<UiElement> ToUiElements(ElementResult baseResult, EvvitorVersion[] versions)
    {
        if (versions is null)
        {
            return [];
        }

        return versions.OrderByDescending(x => x.Version).Select(x => ToUiElement(baseResult, x)).ToList();
    }

    /// <summary>
    /// Same newest-first ordering and null handling, using the overview-widget entry builder.
    /// </summary>
    static List<UiElement> ToUiElements(OverviewWidgetElementDto baseResult, EvvitorVersion[] versions)
    {
        if (versions is null)
        {
            return [];
        }

        return versions.OrderByDescending(x => x.Version).Select(x => ToUiElement(baseResult, x)).ToList();
    }

    /// <summary>
    /// Same newest-first ordering and null handling, using the evaluation-widget entry builder.
    /// </summary>
    static List<UiElement> ToUiElements(EvaluationWidgetElementDto baseResult, EvvitorVersion[] versions)
    {
        if (versions is null)
        {
            return [];
        }

        return versions.OrderByDescending(x => x.Version).Select(x => ToUiElement(baseResult, x)).ToList();
    }
}
