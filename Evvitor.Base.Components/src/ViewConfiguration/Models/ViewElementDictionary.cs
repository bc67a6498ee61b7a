using System.Text.Json;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ViewConfiguration.Models;

/// <summary>
/// An element read as a dictionary of its search fields (keys ignore case); the typed properties
/// read and write the entry named after them.
/// </summary>
public class ViewElementDictionary() : Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), IElementDictionary
{
    private static readonly JsonSerializerOptions _jsonOptions = new() { PropertyNameCaseInsensitive = true };

    public IEnumerable<RelatedElementRef> AggregatedRelations {
        get => GetValue<IEnumerable<RelatedElementRef>>(nameof(AggregatedRelations)) ?? [];
        init => this[nameof(AggregatedRelations)] = value;
    }

    public Guid ContainerId {
        get => GetValue<Guid>(nameof(ContainerId));
        init => this[nameof(ContainerId)] = value;
    }

    public string Description {
        get => GetValue<string>(nameof(Description));
        init => this[nameof(Description)] = value;
    }

    public string Name {
        get => GetValue<string>(nameof(Name));
        init => this[nameof(Name)] = value;
    }

    public string Type {
        get => GetValue<string>(nameof(Type));
        init => this[nameof(Type)] = value;
    }

    public string TypeName {
        get => GetValue<string>(nameof(TypeName));
        init => this[nameof(TypeName)] = value;
    }

    public Guid VersionId {
        get => GetValue<Guid>(nameof(VersionId));
        init => this[nameof(VersionId)] = value;
    }

    /// <summary>
    /// The entry as <typeparamref name="T"/>: a value of that type as is, JSON (as the search
    /// client delivers it) or any other value converted through JSON; default when it is missing
    /// or can't be converted.
    /// </summary>
    public T GetValue<T>(string key)
    {
        if (!TryGetValue(key, out var value) || value == null)
        {
            return default;
        }
        try
        {
            return value switch
            {
                T typed => typed,
                JsonElement json => json.Deserialize<T>(_jsonOptions),
                _ => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value), _jsonOptions)
            };
        }
        catch (Exception e) when (e is JsonException or NotSupportedException or InvalidOperationException)
        {
            return default;
        }
    }
}
