// Part of the backend stand-in (stubs/Evvitor.Backend): evaluates the OData $filter subset the app's callers send.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Evvitor.Backend.Search;

/// <summary>
/// A compiled filter: or/and/not, parentheses, eq ne gt ge lt le, string/number/date/true/false/null literals,
/// paths such as ParentElement/ContainerId, lambdas Path/any(x: ...) and Path/all(x: ...), Path/any(),
/// search.in(Field, 'a,b'[, ',']) and search.ismatch('terms'[, 'Field,...']). String comparison ignores case.
/// </summary>
public sealed class ODataFilter
{
    private readonly Func<Scope, object?> _root;

    private ODataFilter(Func<Scope, object?> root) => _root = root;

    /// <summary>Compiles a filter; throws FormatException on syntax it does not know.</summary>
    public static ODataFilter Parse(string filter)
    {
        var parser = new Parser(Tokenize(filter));
        var root = parser.ParseOr();
        return parser.AtEnd ? new ODataFilter(root) : throw new FormatException($"Unexpected '{parser.Peek}' in filter.");
    }

    public bool Matches(JsonObject document) => _root(new Scope(document, new())) is true;

    /// <summary>Follows a slash path through objects; null when a step is missing or not an object.</summary>
    public static JsonNode? Get(JsonNode? node, IEnumerable<string> segments)
    {
        foreach (var segment in segments)
        {
            node = node is JsonObject o ? o[segment] : null;
        }

        return node;
    }

    /// <summary>Turns a JSON value into string, double or bool (objects and arrays stay nodes).</summary>
    public static object? Plain(object? value) => value is JsonValue v
        ? v.GetValueKind() switch
        {
            JsonValueKind.String => v.GetValue<string>(),
            JsonValueKind.Number => v.GetValue<double>(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        }
        : value;

    /// <summary>Orders two plain values: dates, numbers and bools by value, strings ignoring case, null first.</summary>
    public static int Compare(object? a, object? b)
    {
        if (a is null || b is null)
        {
            return (a is null ? 0 : 1) - (b is null ? 0 : 1);
        }

        if (a is DateTimeOffset || b is DateTimeOffset)
        {
            return ToDate(a).CompareTo(ToDate(b));
        }

        return (a, b) switch
        {
            (double x, double y) => x.CompareTo(y),
            (bool x, bool y) => x.CompareTo(y),
            _ => string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase),
        };
    }

    private static DateTimeOffset ToDate(object value)
        => value is DateTimeOffset d ? d : DateTimeOffset.Parse(Convert.ToString(value, CultureInfo.InvariantCulture)!, CultureInfo.InvariantCulture);

    private static List<string> Tokenize(string text)
    {
        var tokens = new List<string>();
        for (var i = 0; i < text.Length;)
        {
            var c = text[i];
            if (char.IsWhiteSpace(c))
            {
                i++;
            }
            else if (c is '(' or ')' or ',' or ':')
            {
                tokens.Add(c.ToString());
                i++;
            }
            else if (c == '\'')
            {
                // A string literal keeps its opening quote as a marker; '' stands for one quote.
                var literal = new StringBuilder("'");
                for (i++; ; i++)
                {
                    if (i >= text.Length)
                    {
                        throw new FormatException("Unterminated string literal in filter.");
                    }

                    if (text[i] == '\'' && (i + 1 >= text.Length || text[i + 1] != '\''))
                    {
                        i++;
                        break;
                    }

                    i += text[i] == '\'' ? 1 : 0;
                    literal.Append(text[i]);
                }

                tokens.Add(literal.ToString());
            }
            else
            {
                // Numbers and dates may hold ':' (times); names and paths may hold '/' and '.'.
                var start = i;
                var isNumber = char.IsDigit(c) || c == '-';
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] is '_' or '/' or '.' || (isNumber && text[i] is ':' or '+' or '-')))
                {
                    i++;
                }

                if (i == start)
                {
                    throw new FormatException($"Unexpected '{c}' in filter.");
                }

                tokens.Add(text[start..i]);
            }
        }

        return tokens;
    }

    /// <summary>The document and the lambda variables in force.</summary>
    private sealed record Scope(JsonObject Root, Dictionary<string, JsonNode?> Variables);

    /// <summary>Recursive-descent parser that builds one closure per node.</summary>
    private sealed class Parser(List<string> tokens)
    {
        private readonly List<string> _tokens = tokens;

        private int _position;

        public bool AtEnd => _position >= _tokens.Count;

        public string? Peek => AtEnd ? null : _tokens[_position];

        public Func<Scope, object?> ParseOr()
        {
            var left = ParseAnd();
            while (Accept("or"))
            {
                var (l, r) = (left, ParseAnd());
                left = s => l(s) is true || r(s) is true;
            }

            return left;
        }

        private Func<Scope, object?> ParseAnd()
        {
            var left = ParseNot();
            while (Accept("and"))
            {
                var (l, r) = (left, ParseNot());
                left = s => l(s) is true && r(s) is true;
            }

            return left;
        }

        private Func<Scope, object?> ParseNot()
        {
            if (Accept("not"))
            {
                var operand = ParseNot();
                return s => operand(s) is not true;
            }

            var left = ParsePrimary();
            var op = Peek?.ToLowerInvariant();
            if (op is not ("eq" or "ne" or "gt" or "ge" or "lt" or "le"))
            {
                return left;
            }

            _position++;
            var right = ParsePrimary();
            return s =>
            {
                var a = Plain(left(s));
                var b = Plain(right(s));
                return op switch
                {
                    "eq" => Compare(a, b) == 0,
                    "ne" => Compare(a, b) != 0,
                    _ when a is null || b is null => false,
                    "gt" => Compare(a, b) > 0,
                    "ge" => Compare(a, b) >= 0,
                    "lt" => Compare(a, b) < 0,
                    _ => Compare(a, b) <= 0,
                };
            };
        }

        private Func<Scope, object?> ParsePrimary()
        {
            var token = Next();
            if (token == "(")
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }

            if (token.StartsWith('\''))
            {
                var text = token[1..];
                return _ => text;
            }

            switch (token.ToLowerInvariant())
            {
                case "true": return _ => true;
                case "false": return _ => false;
                case "null": return _ => null;
                case "search.in": return ParseSearchIn();
                // search.ismatchscoring is handled as search.ismatch in this stub, so it adds
                // nothing to a document's score, unlike Azure AI Search, where it also counts
                // toward the relevance score.
                case "search.ismatch" or "search.ismatchscoring": return ParseIsMatch();
            }

            if (char.IsDigit(token[0]) || token[0] == '-')
            {
                object value = token.Contains('T') || token.Count(x => x == '-') >= 2
                    ? DateTimeOffset.Parse(token, CultureInfo.InvariantCulture)
                    : double.Parse(token, CultureInfo.InvariantCulture);
                return _ => value;
            }

            var slash = token.LastIndexOf('/');
            if (slash > 0 && token[(slash + 1)..] is "any" or "all" && Peek == "(")
            {
                return ParseLambda(token[..slash].Split('/'), token[(slash + 1)..] == "all");
            }

            var path = token.Split('/');
            return s => s.Variables.TryGetValue(path[0], out var bound) ? Get(bound, path.Skip(1)) : Get(s.Root, path);
        }

        private Func<Scope, object?> ParseLambda(string[] path, bool all)
        {
            Expect("(");
            if (Accept(")"))
            {
                return s => Resolve(s, path) is JsonArray { Count: > 0 };
            }

            var variable = Next();
            Expect(":");
            var body = ParseOr();
            Expect(")");
            return s =>
            {
                if (Resolve(s, path) is not JsonArray items)
                {
                    return all;
                }

                bool Test(JsonNode? item) => body(s with { Variables = new(s.Variables) { [variable] = item } }) is true;
                return all ? items.All(Test) : items.Any(Test);
            };
        }

        private Func<Scope, object?> ParseSearchIn()
        {
            Expect("(");
            var path = Next().Split('/');
            Expect(",");
            var values = Next()[1..];
            var delimiters = Accept(",") ? Next()[1..].ToCharArray() : [' ', ','];
            Expect(")");
            var set = values.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).ToHashSet(StringComparer.OrdinalIgnoreCase);
            return s => Plain(Resolve(s, path)) is string value && set.Contains(value);
        }

        private Func<Scope, object?> ParseIsMatch()
        {
            Expect("(");
            var query = Next()[1..];
            var fields = Accept(",") ? Next()[1..].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : SearchEngine.DefaultSearchFields;
            // Further arguments, the query type and search mode in Azure AI Search, are read and
            // ignored in this stub: the match needs only one matching term even when 'all' is
            // passed, unlike Azure AI Search, which honours the given mode.
            while (Accept(","))
            {
                Next();
            }

            Expect(")");
            return s => SearchEngine.MatchesText(s.Root, query, fields, matchAll: false);
        }

        private static JsonNode? Resolve(Scope s, string[] path)
            => s.Variables.TryGetValue(path[0], out var bound) ? Get(bound, path.Skip(1)) : Get(s.Root, path);

        private string Next() => !AtEnd ? _tokens[_position++] : throw new FormatException("Filter ends too early.");

        private bool Accept(string token)
        {
            if (!string.Equals(Peek, token, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            _position++;
            return true;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw new FormatException($"Expected '{token}' in filter but found '{Peek}'.");
            }
        }
    }
}
