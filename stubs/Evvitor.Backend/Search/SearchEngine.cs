// Part of the backend stand-in (stubs/Evvitor.Backend): search, facets, sorting, paging, suggestions and autocomplete over the index.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Evvitor.Service.Search.Models.Autocomplete;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Suggest;

namespace Evvitor.Backend.Search;

/// <summary>
/// Answers the search service's queries from the <see cref="SearchIndex"/>: text match on the search fields
/// ('*' = all, trailing '*' = word prefix, otherwise contains, "quoted" = phrase), the OData filter,
/// current-version rules, facet counts, "Field asc|desc" sorting, Skip/Size paging and Select projection.
/// </summary>
public sealed partial class SearchEngine
{
    /// <summary>Fields searched when a query names none.</summary>
    public static readonly string[] DefaultSearchFields = ["Name", "Abbreviation", "Description"];

    /// <summary>Index size default for a search without Size.</summary>
    private const int DefaultSize = 50;

    private readonly SearchIndex _index;

    public SearchEngine(SearchIndex index) => _index = index;

    public EvvitorSearchResults<JsonObject> Search(EvvitorSearchOptions options)
    {
        var fields = Split(options.SearchFields, ',', ';') is { Length: > 0 } named ? named : DefaultSearchFields;
        var hits = Candidates(options.Filter, options.IsCurrentVersion, options.OnlyCurrentVersions)
            .Where(d => MatchesText(d, options.SearchText, fields, options.SearchMode == EvvitorSearchMode.All))
            .ToList();
        return new EvvitorSearchResults<JsonObject>
        {
            TotalCount = hits.Count,
            Coverage = 100,
            Facets = Split(options.Facets, ';').ToDictionary(f => f.Split(',')[0].Trim(), f => Facet(hits, f)),
            Values = Sort(hits, options.OrderBy)
                .Skip(options.Skip ?? 0)
                .Take(options.Size ?? DefaultSize)
                .Select(d => new EvvitorSearchResult<JsonObject> { Document = Project(d, options.Select), Score = 1 })
                .ToList(),
        };
    }

    public EvvitorSuggestResults<JsonObject> Suggest(EvvitorSuggestOptions options)
    {
        var words = Words(options.SearchText ?? string.Empty);
        var hits = Candidates(options.Filter, options.IsCurrentVersion, options.OnlyCurrentVersions)
            .Where(d => words.Count > 0 && words.All(w => Words(Text(d, "Name")).Any(n => n.StartsWith(w, StringComparison.Ordinal))));
        return new EvvitorSuggestResults<JsonObject>
        {
            Coverage = 100,
            Results = Sort(hits, options.OrderBy ?? "Name")
                .Take(options.Size ?? 5)
                .Select(d => new EvvitorSuggestResult<JsonObject> { Document = Project(d, options.Select), Text = Text(d, "Name") })
                .ToList(),
            AutocompleteValues = Complete(options.SearchText, options.AutocompleteMode, options.Filter, options.IsCurrentVersion, options.OnlyCurrentVersions, options.Size).ToList(),
        };
    }

    public EvvitorAutocompleteResults Autocomplete(EvvitorAutocompleteOptions options) => new()
    {
        Coverage = 100,
        Values = Complete(options.SearchText, options.AutocompleteMode, options.Filter, options.IsCurrentVersion, options.OnlyCurrentVersions, options.Size).ToList(),
    };

    /// <summary>Keeps only the selected top-level fields (';' or ',' separated); none or '*' keeps all.</summary>
    public static JsonObject Project(JsonObject document, string? select)
    {
        var names = Split(select, ';', ',').ToHashSet(StringComparer.OrdinalIgnoreCase);
        var copy = new JsonObject();
        foreach (var (name, value) in document)
        {
            if (names.Count == 0 || names.Contains("*") || names.Contains(name))
            {
                copy[name] = value?.DeepClone();
            }
        }

        return copy;
    }

    /// <summary>
    /// True when the query matches the document's fields: '*' or blank matches all; each term (or "phrase")
    /// matches when a field contains it, a term ending in '*' when a word of a field starts with it.
    /// </summary>
    public static bool MatchesText(JsonObject document, string? query, IEnumerable<string> fields, bool matchAll)
    {
        var terms = TermPattern().Matches(query ?? string.Empty).Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value.TrimStart('+')).Where(t => t.Length > 0).ToList();
        if (terms.Count == 0 || terms.All(t => t == "*"))
        {
            return true;
        }

        var texts = fields.SelectMany(f => Values(document, f)).Select(v => ODataFilter.Plain(v) as string).OfType<string>().ToList();
        bool Matches(string term) => term.EndsWith('*')
            ? texts.Any(t => Words(t).Any(w => w.StartsWith(term.TrimEnd('*').ToLowerInvariant(), StringComparison.Ordinal)))
            : texts.Any(t => t.Contains(term, StringComparison.OrdinalIgnoreCase));
        return matchAll ? terms.All(Matches) : terms.Any(Matches);
    }

    /// <summary>The documents that pass the filter and the version rules.</summary>
    private IEnumerable<JsonObject> Candidates(string? filter, bool? isCurrentVersion, bool onlyCurrentVersions)
    {
        var compiled = string.IsNullOrWhiteSpace(filter) ? null : ODataFilter.Parse(filter);
        var hits = _index.Documents.Where(d => (compiled?.Matches(d) ?? true) && (isCurrentVersion != true || IsCurrent(d)));

        // One document per element: the current version when it matched, else the first version that did.
        return onlyCurrentVersions
            ? hits.GroupBy(d => Text(d, "ContainerId") is { Length: > 0 } id ? id : Text(d, "SurrogateKey")).Select(g => g.FirstOrDefault(IsCurrent) ?? g.First())
            : hits;
    }

    private static bool IsCurrent(JsonObject document) => ODataFilter.Plain(document["IsCurrentVersion"]) is not false;

    /// <summary>Counts per value of one facet spec, "Field[,count:N][,interval:day|month|year]".</summary>
    private static List<EvvitorSearchFacetResult> Facet(List<JsonObject> hits, string spec)
    {
        var parts = spec.Split(',').Select(p => p.Trim()).ToArray();
        var settings = parts.Skip(1).Select(p => p.Split(':', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty, StringComparer.OrdinalIgnoreCase);
        var interval = settings.GetValueOrDefault("interval");
        var values = hits.SelectMany(d => Values(d, parts[0])).Select(v => ODataFilter.Plain(v)).Where(v => v is not null and not JsonNode);
        if (interval is not null)
        {
            values = values.Select(v => (object?)Bucket(DateTimeOffset.Parse(Convert.ToString(v, CultureInfo.InvariantCulture)!, CultureInfo.InvariantCulture), interval));
        }

        var buckets = values.GroupBy(v => v).Select(g => new EvvitorSearchFacetResult { Value = g.Key, Count = g.Count(), FacetType = EvvitorSearchFacetType.Value });
        return (interval is not null ? buckets.OrderBy(b => (DateTimeOffset)b.Value) : buckets.OrderByDescending(b => b.Count).ThenBy(b => b.Value?.ToString(), StringComparer.OrdinalIgnoreCase))
            .Take(int.TryParse(settings.GetValueOrDefault("count"), out var count) ? count : 10)
            .ToList();
    }

    private static DateTimeOffset Bucket(DateTimeOffset date, string interval)
    {
        var utc = date.UtcDateTime;
        return interval switch
        {
            "year" => new DateTimeOffset(utc.Year, 1, 1, 0, 0, 0, TimeSpan.Zero),
            "month" => new DateTimeOffset(utc.Year, utc.Month, 1, 0, 0, 0, TimeSpan.Zero),
            "day" => new DateTimeOffset(utc.Date, TimeSpan.Zero),
            _ => throw new FormatException($"Facet interval '{interval}' is not supported."),
        };
    }

    /// <summary>Sorts by "Field [asc|desc], ..."; search.score() keeps the index order.</summary>
    private static IEnumerable<JsonObject> Sort(IEnumerable<JsonObject> hits, string? orderBy)
    {
        var comparer = Comparer<object?>.Create(ODataFilter.Compare);
        IOrderedEnumerable<JsonObject>? sorted = null;
        foreach (var clause in Split(orderBy, ','))
        {
            var parts = clause.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts[0].StartsWith("search.score", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            var descending = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
            Func<JsonObject, object?> key = d => ODataFilter.Plain(ODataFilter.Get(d, parts[0].Split('/')));
            sorted = sorted is null
                ? descending ? hits.OrderByDescending(key, comparer) : hits.OrderBy(key, comparer)
                : descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer);
        }

        return sorted ?? hits;
    }

    /// <summary>
    /// Completes the last word of the text from the words of the candidates' names: OneTerm gives the word,
    /// TwoTerms the word and the next one, OneTermWithContext the word where the earlier words occur too.
    /// </summary>
    private IEnumerable<EvvitorAutocompleteValue> Complete(string? text, EvvitorAutocompleteMode mode, string? filter, bool? isCurrentVersion, bool onlyCurrentVersions, int? size)
    {
        var query = Words(text ?? string.Empty);
        if (query.Count == 0 || char.IsWhiteSpace(text![^1]))
        {
            return [];
        }

        var last = query[^1];
        var before = string.Join(' ', query.SkipLast(1));
        var completions = new List<string>();
        foreach (var name in Candidates(filter, isCurrentVersion, onlyCurrentVersions).Select(d => Words(Text(d, "Name"))))
        {
            if (mode == EvvitorAutocompleteMode.OneTermWithContext && query.SkipLast(1).Any(w => !name.Contains(w)))
            {
                continue;
            }

            for (var i = 0; i < name.Count; i++)
            {
                if (name[i].StartsWith(last, StringComparison.Ordinal))
                {
                    completions.Add(mode == EvvitorAutocompleteMode.TwoTerms && i + 1 < name.Count ? $"{name[i]} {name[i + 1]}" : name[i]);
                }
            }
        }

        return completions.GroupBy(c => c).OrderByDescending(g => g.Count()).ThenBy(g => g.Key, StringComparer.Ordinal)
            .Take(size ?? 5)
            .Select(g => new EvvitorAutocompleteValue { Text = g.Key, QueryPlusText = $"{before} {g.Key}".Trim() });
    }

    /// <summary>Every value at a slash path, with arrays on the way and at the end flattened.</summary>
    private static IEnumerable<JsonNode?> Values(JsonNode? node, string path)
    {
        IEnumerable<JsonNode?> current = [node];
        foreach (var segment in path.Split('/'))
        {
            current = current.SelectMany(Flatten).Select(n => n is JsonObject o ? o[segment] : null);
        }

        return current.SelectMany(Flatten).Where(n => n is not null);

        static IEnumerable<JsonNode?> Flatten(JsonNode? n) => n is JsonArray a ? a : new[] { n };
    }

    private static string Text(JsonObject document, string field) => ODataFilter.Plain(document[field]) as string ?? string.Empty;

    private static List<string> Words(string text) => WordPattern().Matches(text.ToLowerInvariant()).Select(m => m.Value).ToList();

    private static string[] Split(string? text, params char[] separators)
        => (text ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    [GeneratedRegex("\"([^\"]*)\"|([^\\s,]+)")]
    private static partial Regex TermPattern();

    [GeneratedRegex(@"[\p{L}\p{N}]+")]
    private static partial Regex WordPattern();
}
