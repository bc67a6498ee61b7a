/*
 * Builds OData filter expressions for search option records, using any() collection lambdas and
 * the search.in and search.ismatch functions. Each Append extension method builds one new clause
 * from its arguments. It returns a copy whose CustomFilter is the old filter joined to that clause
 * by GetAppendedCustomFilter, so calls can be chained. The Create factories go through
 * CreateOptions, which fills paging, sorting and search flags and takes the first CustomFilter
 * from CreateCustomFilters, where each active criterion becomes one clause joined with and.
 * Literals passed through EscapeODataLiteral have their single quotes doubled.
 */
using System.Text;
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Utils;

public static class SearchUtils
{
    /// <summary>
    /// Matches documents whose ContainingElements hold the given version or container, with both
    /// ids upper-cased. With both, e.g. v1 and c1, the clause is ((ContainingElements/any(element:
    /// element/VersionId eq 'V1')) or (ContainingElements/any(element: element/ContainerId eq
    /// 'C1'))); with only one id, just its any() group is added. With neither, no clause is added
    /// but a copy is still returned, with the source filter or, if that is blank, an empty string.
    /// </summary>
    public static T AppendAnyContainingElementsFilter<T>(this T source, string? versionId = null, string? containerId = null, LogicalOperator appendOperator = LogicalOperator.And)
        where T : EvvitorSearchOptionsBase
    {
        List<string> filters = [];
        string stringFilter = string.Empty;

        if (!string.IsNullOrWhiteSpace(versionId))
        {
            // The extra opening bracket is written only when a container id follows, and the
            // container branch closes it, so the or-pair stays one group when it is appended with
            // and.
            stringFilter +=
                (!string.IsNullOrWhiteSpace(containerId) ? "(" : "") + $"(ContainingElements/any(element: element/VersionId eq '{EscapeODataLiteral(versionId.ToUpperInvariant())}'))";
        }

        if (!string.IsNullOrWhiteSpace(containerId))
        {
            stringFilter += $"{(!string.IsNullOrWhiteSpace(versionId) ? " or " : "")}(ContainingElements/any(element: element/ContainerId eq '{EscapeODataLiteral(containerId.ToUpperInvariant())}')){(!string.IsNullOrWhiteSpace(versionId) ? ")" : "")}";
        }

        if (!string.IsNullOrWhiteSpace(stringFilter))
        {
            filters.Add(stringFilter);
        }
        
        // A with-expression on the record makes a member-wise copy, so the caller's options object
        // is left unchanged.
        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, filters.ToArray());
        return copy;
    }

    /// <summary>
    /// Builds "(f eq 'a' or f eq 'b')" from the values. Parenthesis.Open or Close adds one
    /// unbalanced bracket at the start or end, so that filters from several calls can be grouped;
    /// the caller must balance them.
    /// </summary>
    public static T AppendFieldFilter<T>(this T source, string fieldName, IEnumerable<string> searchVariables, LogicalOperator combinationOperator = LogicalOperator.Or, LogicalOperator appendOperator = LogicalOperator.And, Parenthesis useParenthesis = Parenthesis.None) 
        where T : EvvitorSearchOptionsBase
    {
        // Drops null values and materializes the sequence, so the emptiness check and the loop
        // below both read the same list instead of enumerating the source again.
        searchVariables = searchVariables.Where(x => x != null).ToList();

        if (!searchVariables.Any() || string.IsNullOrWhiteSpace(fieldName))
        {
            // Nothing to filter: the same instance is returned, not a copy.
            return source;
        }

        List<string> filters = [];

        var filter = new StringBuilder();
        filter.Append('(');
        if (useParenthesis == Parenthesis.Open)
        {
            // Open puts the extra bracket right after the group's own one, so the result starts
            // with "((".
            filter.Append('(');
        }

        foreach (var searchVariable in searchVariables)
        {
            filters.Add($"{fieldName} eq '{EscapeODataLiteral(searchVariable)}'");
        }

        // The operator's enum name is lower-cased as the separator, e.g. Or gives " or ". Values a
        // and b on field State give (State eq 'a' or State eq 'b').
        filter.AppendJoin($" {combinationOperator} ".ToLower(), filters);

        filter.Append(')');
        if (useParenthesis == Parenthesis.Close)
        {
            filter.Append(')');
        }

        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, filter.ToString());
        return copy;
    }

    /// <summary>
    /// Emits one search.in(Field, 'a,b') clause that tests membership in the whole comma-joined
    /// list. The field name is written as given, while the joined list is escaped as a single
    /// literal.
    /// </summary>
    public static T AppendSearchInFilter<T>(this T source, string fieldName, IEnumerable<string> searchVariables, LogicalOperator appendOperator = LogicalOperator.And) where T : EvvitorSearchOptionsBase
    {
        if (!searchVariables.Any() || string.IsNullOrWhiteSpace(fieldName))
        {
            return source;
        }

        var search = $"search.in({fieldName}, '{EscapeODataLiteral(string.Join(',', searchVariables))}')";

        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, search);
        return copy;
    }

    /// <summary>
    /// Each value is wrapped in double quotes so it is matched as a phrase, and the phrases are
    /// comma-joined, e.g. foo bar and baz give search.ismatch('"foo bar","baz"', 'Field'). The
    /// field name is the second, quoted argument naming the fields to search.
    /// </summary>
    public static T AppendSearchIsMatchFilter<T>(this T source, string fieldName, IEnumerable<string> searchVariables, LogicalOperator appendOperator = LogicalOperator.And) where T : EvvitorSearchOptionsBase
    {
        if (!searchVariables.Any() || string.IsNullOrWhiteSpace(fieldName))
        {
            return source;
        }

        var search = $"search.ismatch('{EscapeODataLiteral(string.Join(',', searchVariables.Select(x => "\"" + x + "\"")))}', '{fieldName}')";

        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, search);
        return copy;
    }

    /// <summary>
    /// Single-term overload: the term goes to search.ismatch without added quotes, so its own query
    /// syntax applies. A blank term or field returns the source unchanged.
    /// </summary>
    public static T AppendSearchIsMatchFilter<T>(this T source, string fieldName, string searchVariable, LogicalOperator appendOperator = LogicalOperator.And) where T : EvvitorSearchOptionsBase
    {
        if (string.IsNullOrWhiteSpace(searchVariable) || string.IsNullOrWhiteSpace(fieldName))
        {
            return source;
        }

        var search = $"search.ismatch('{EscapeODataLiteral(searchVariable)}', '{fieldName}')";
        
        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, search);
        return copy;
    }

    /// <summary>
    /// Builds an any() lambda over a collection field, e.g. subFieldName Sub, fieldName Field and
    /// values a, b give (Sub/any(x: x/Field eq 'a' or x/Field eq 'b')). Open and Close add one
    /// unbalanced bracket before or after that group, as in AppendFieldFilter, and the caller must
    /// balance it.
    /// </summary>
    public static T AppendSubFieldFilter<T>(this T source, string subFieldName, string fieldName, IEnumerable<string> searchVariables, LogicalOperator combinationOperator = LogicalOperator.Or, LogicalOperator appendOperator = LogicalOperator.And, Parenthesis useParenthesis = Parenthesis.None) where T : EvvitorSearchOptionsBase
    {
        if (!searchVariables.Any() || string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(subFieldName))
        {
            return source;
        }

        List<string> filters = [];
        var filter = new StringBuilder();
        if (useParenthesis == Parenthesis.Open)
        {
            filter.Append('(');
        }

        // Both the group's opening bracket and the any( opener are closed by the "))" below.
        filter.Append($"({subFieldName}/any(x: ");

        foreach (var searchVariable in searchVariables)
        {
            filters.Add($"x/{fieldName} eq '{EscapeODataLiteral(searchVariable)}'");
        }

        filter.AppendJoin($" {combinationOperator} ".ToLower(), filters);

        filter.Append("))");
        if (useParenthesis == Parenthesis.Close)
        {
            filter.Append(')');
        }

        var copy = source with { }; 
        copy.CustomFilter = GetAppendedCustomFilter(source.CustomFilter, appendOperator, filter.ToString());
        return copy;
    }

    /// <summary>
    /// Builds evaluation-widget options through CreateOptions with isCurrentVersion fixed to true.
    /// Unlike CreateEvvitorSearchOptions, it takes no facet switch.
    /// </summary>
    public static EvaluationWidgetSearchOptions CreateEvaluationWidgetSearchOptions(
        string storageId,
        string companyId,
        int lcid,
        int pageSize,
        int pageIndex,
        SortBy sortBy = default,
        string? facetId = null,
        List<AggregatedFacetInfo>? facets = null,
        bool useScopeFilters = false,
        ScopeFilterValueDto? scopeFilters = null,
        DateTime? validFromLower = null,
        DateTime? validFromUpper = null,
        HashSet<TypeOfInformationFilterModel>? typeOfInformationFilters = null,
        HashSet<MultiselectItem>? organizations = null,
        IEnumerable<UserRef?>? responsibles = null,
        IEnumerable<UserRef?>? authors = null,
        IEnumerable<string>? states = null,
        string? searchTerm = null,
        bool searchForPeople = true,
        bool searchInDescriptions = true,
        bool searchInContent = true,
        bool useNameMatching = false,
        AreaType areaType = AreaType.Default,
        SortOrder sortOrder = SortOrder.Default)
    {
        // Arguments are positional and must stay in CreateOptions' parameter order; states and
        // sortOrder come after the fixed isCurrentVersion value.
        var evvitorSearchOptions = CreateOptions<EvaluationWidgetSearchOptions>(
            storageId,
            companyId,
            lcid,
            pageSize,
            pageIndex,
            sortBy,
            facetId,
            facets,
            useScopeFilters,
            scopeFilters,
            validFromLower,
            validFromUpper,
            typeOfInformationFilters,
            organizations,
            responsibles,
            authors,
            searchTerm,
            searchForPeople,
            searchInDescriptions,
            searchInContent,
            useNameMatching,
            areaType,
            true,
            states,
            sortOrder);
        return evvitorSearchOptions;
    }
    
    /// <summary>
    /// Uses the same CreateOptions path as the evaluation-widget factory, but isCurrentVersion
    /// comes from the caller and facets can be switched on.
    /// </summary>
    public static EvvitorSearchOptions CreateEvvitorSearchOptions(
        string storageId,
        string companyId,
        int lcid,
        int pageSize,
        int pageIndex,
        SortBy sortBy = default,
        bool enableFacets = false,
        string? facetId = null,
        List<AggregatedFacetInfo>? facets = null,
        bool useScopeFilters = false,
        ScopeFilterValueDto? scopeFilters = null,
        DateTime? validFromLower = null,
        DateTime? validFromUpper = null,
        HashSet<TypeOfInformationFilterModel>? typeOfInformationFilters = null,
        HashSet<MultiselectItem>? organizations = null,
        IEnumerable<UserRef?>? responsibles = null,
        IEnumerable<UserRef?>? authors = null,
        IEnumerable<string>? selectedStates = null,
        string? searchTerm = null,
        bool searchForPeople = true,
        bool searchInDescriptions = true,
        bool searchInContent = true,
        bool useNameMatching = false,
        bool? isCurrentVersion = true,
        AreaType areaType = AreaType.Default,
        SortOrder sortOrder = SortOrder.Default)
    {
        var evvitorSearchOptions = CreateOptions<EvvitorSearchOptions>(
            storageId,
            companyId,
            lcid,
            pageSize,
            pageIndex,
            sortBy,
            facetId,
            facets,
            useScopeFilters,
            scopeFilters,
            validFromLower,
            validFromUpper,
            typeOfInformationFilters,
            organizations,
            responsibles,
            authors,
            searchTerm,
            searchForPeople,
            searchInDescriptions,
            searchInContent,
            useNameMatching,
            areaType,
            isCurrentVersion,
            selectedStates,
            sortOrder);
        // CreateOptions has no facet parameter, so EnableFacets is set on the returned object
        // afterwards.
        evvitorSearchOptions.EnableFacets = enableFacets;
        return evvitorSearchOptions;
    }

    /// <summary>
    /// Each active criterion adds one bracketed clause, and the clauses are joined with and, so a
    /// document must meet all of them. With no criteria the result is an empty string.
    /// </summary>
    private static string? CreateCustomFilters(
        string? facetId,
        List<AggregatedFacetInfo>? facets,
        bool useScopeFilters,
        ScopeFilterValueDto? scopeFilters,
        DateTime? validFromLower,
        DateTime? validFromUpper,
        HashSet<TypeOfInformationFilterModel>? typeOfInformationFilters,
        HashSet<MultiselectItem>? organizations,
        IEnumerable<UserRef>? responsibles,
        IEnumerable<UserRef>? authors,
        IEnumerable<string>? states,
        bool useNameMatching,
        string? searchTerm,
        AreaType areaType)
    {
        List<string> filters = new();

        // An explicit facetId takes precedence over the facet list. The default area filters on
        // ConsolidatedType/Area, and any other area filters on Facet.
        if (!string.IsNullOrWhiteSpace(facetId))
        {
            filters.Add($"({(areaType == AreaType.Default ? "ConsolidatedType/Area" : "Facet")} eq '{EscapeODataLiteral(facetId)}')");
        }
        else
        {
            // SingleOrDefault throws InvalidOperationException when more than one facet is marked
            // selected. When none is selected, no clause is added.
            var facet = facets?.SingleOrDefault(x => x.IsSelected);
            if (facet is not null)
            {
                filters.Add($"({(areaType == AreaType.Default ? "ConsolidatedType/Area" : "Facet")} eq '{EscapeODataLiteral($"{facet.FacetId}")}')");
            }
        }

        if (useScopeFilters && scopeFilters is not null && scopeFilters.Count() > 0)
        {
            // The scope clause is added only when TryGetScopeFilterString produces one.
            if (ScopeFilterUtils.TryGetScopeFilterString(scopeFilters, out string? scopeFilterString))
            {
                filters.Add(scopeFilterString);
            }
        }

        // Both bounds sit inside one any(), so a single history entry must fall within the range.
        // Dates are converted to UTC and written unquoted in the round-trip O format, as OData
        // date literals.
        if (validFromLower.HasValue && validFromUpper.HasValue)
        {
            filters.Add($"(VersionHistory/any(vh: vh/ValidFrom ge {new DateTimeOffset(validFromLower.Value.ToUniversalTime()):O} and vh/ValidFrom le {new DateTimeOffset(validFromUpper.Value.ToUniversalTime()):O}))");
        }
        else if (validFromLower.HasValue)
        {
            filters.Add($"(VersionHistory/any(vh: vh/ValidFrom ge {new DateTimeOffset(validFromLower.Value.ToUniversalTime()):O}))");
        }
        else if (validFromUpper.HasValue)
        {
            filters.Add($"(VersionHistory/any(vh: vh/ValidFrom le {new DateTimeOffset(validFromUpper.Value.ToUniversalTime()):O}))");
        }

        var typeOfInformationFilterIds = typeOfInformationFilters?.Select(t => t.TypeId).ToList();
        // Type ids are or-ed, so matching any one listed type is enough.
        if (typeOfInformationFilterIds != null && typeOfInformationFilterIds.Count > 0)
        {
            filters.Add($"({string.Join(" or ", typeOfInformationFilterIds.Select(x => $"ConsolidatedType/Key eq '{EscapeODataLiteral($"{x}")}'"))})");
        }

        // The responsible and author groups are or-ed into one bracketed clause, so a document
        // matches when a listed responsible or a listed author is on it. User ids use the D
        // format, upper-cased.
        if ((responsibles != null && responsibles.Any()) || (authors != null && authors.Any()))
        {
            var userIdsFilters = new List<string>();

            if (responsibles != null && responsibles.Any())
            {
                userIdsFilters.Add($"({string.Join(" or ", responsibles.Select(x => $"Responsible/UserId eq '{x.UserId.ToString("D").ToUpperInvariant()}'"))})");
            }

            if (authors != null && authors.Any())
            {
                userIdsFilters.Add($"({string.Join(" or ", authors.Select(x => $"Author/UserId eq '{x.UserId.ToString("D").ToUpperInvariant()}'"))})");
            }

            string userIdsFilter = "(" + string.Join(" or ", userIdsFilters) + ")";
            filters.Add(userIdsFilter);
        }

        if (organizations != null && organizations.Count > 0)
        {
            // Each organization needs one relation entry with its upper-cased container id, one of
            // the two organisation relation kinds and IsAggregated false. Organizations are or-ed
            // inside a single any().
            var filter = organizations.Select(x => $"(r/ContainerId eq '{EscapeODataLiteral(x.Id.ToUpper())}' and (r/Relation eq 'multipleOrganisations' or r/Relation eq 'globalOrganisations') and r/IsAggregated eq false)");
            filters.Add($"AggregatedRelations/any(r: {string.Join(" or ", filter)})");
        }
        
        if (states is not null && states.Any())
        {
            filters.Add("(" + string.Join(" or ", states.Select(x => $"State eq '{EscapeODataLiteral(x)}'")) + ")");
        }

        // Name matching repeats the search term as a search.ismatch restricted to the Name field.
        if (useNameMatching && searchTerm.Length > 0)
        {
            filters.Add($"(search.ismatch('{EscapeODataLiteral(searchTerm)}', 'Name'))");
        }

        return string.Join(" and ", filters);
    }

    /// <summary>
    /// A blank search term becomes "*", which matches all documents. pageIndex is one-based:
    /// pageIndex 3 with pageSize 20 gives Skip 40, and pageIndex 1 gives 0. OrderBy is null when
    /// GetSortByString has no mapping for the sort.
    /// </summary>
    private static T CreateOptions<T>(
        string storageId,
        string companyId,
        int lcid,
        int pageSize,
        int pageIndex,
        SortBy sortBy,
        string? facetId,
        List<AggregatedFacetInfo>? facets,
        bool useScopeFilters,
        ScopeFilterValueDto? scopeFilters,
        DateTime? validFromLower,
        DateTime? validFromUpper,
        HashSet<TypeOfInformationFilterModel>? typeOfInformationFilters,
        HashSet<MultiselectItem>? organizations,
        IEnumerable<UserRef>? responsibles,
        IEnumerable<UserRef>? authors,
        string? searchTerm,
        bool searchForPeople,
        bool searchInDescriptions,
        bool searchInContent,
        bool useNameMatching,
        AreaType areaType,
        bool? isCurrentVersion = true,
        IEnumerable<string>? states = null,
        SortOrder sortOrder = SortOrder.Default) 
        where T : EvvitorSearchOptionsBase, new()
    {
        var evvitorSearchOptions = new T()
        {
            SearchText = string.IsNullOrWhiteSpace(searchTerm) ? "*" : searchTerm,
            Tenant = storageId,
            CompanyId = companyId,
            Lcid = lcid,
            CustomFilter = CreateCustomFilters(
                facetId,
                facets,
                useScopeFilters,
                scopeFilters,
                validFromLower,
                validFromUpper,
                typeOfInformationFilters,
                organizations,
                responsibles,
                authors,
                states,
                useNameMatching,
                searchTerm,
                areaType),
            Size = pageSize,
            Skip = ((pageIndex - 1) * pageSize),
            OrderBy = Utils.GetSortByString(sortBy, sortOrder),
            SearchForPeoples = searchForPeople,
            SearchInDescriptions = searchInDescriptions,
            SearchInContent = searchInContent,
            IsCurrentVersion = isCurrentVersion,
        };
        return evvitorSearchOptions;
    }

    /// <summary>
    /// Keeps a non-blank existing filter first and joins the new ones with the lower-cased
    /// operator, e.g. (A) with And and (B) gives (A) and (B). Neither side is wrapped in brackets
    /// here, so OData precedence, with and binding before or, decides how an existing top-level or
    /// groups.
    /// </summary>
    private static string GetAppendedCustomFilter(string customFilterSource, LogicalOperator appendOperator, params string[] newFilters)
    {
        List<string> filters = [];
        if (!string.IsNullOrWhiteSpace(customFilterSource))
        {
            filters.Add(customFilterSource);
        }

        filters.AddRange(newFilters);

        return string.Join($" {appendOperator} ".ToLower(), filters);
    }

    /// <summary>
    /// Doubles single quotes so the value can sit inside an OData string literal, e.g. it's becomes
    /// it''s; null stays null.
    /// </summary>
    private static string? EscapeODataLiteral(string? value)
    {
        return value?.Replace("'", "''");
    }
}
