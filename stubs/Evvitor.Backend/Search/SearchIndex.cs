// Part of the backend stand-in (stubs/Evvitor.Backend): the in-memory search index, seeded from Seed/*.json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Evvitor.Backend.Search;

/// <summary>
/// The seed's company and tenant with their search documents (elements, users, cultures, storage info)
/// and the view configurations per element type. Documents keep the index's PascalCase field names.
/// </summary>
public sealed class SearchIndex
{
    private static readonly JsonDocumentOptions _seedOptions = new() { CommentHandling = JsonCommentHandling.Skip };

    private readonly Dictionary<string, JsonObject> _byKey = new(StringComparer.OrdinalIgnoreCase);

    private SearchIndex(JsonObject company, List<JsonObject> documents, List<JsonObject> views)
    {
        Company = company;
        Documents = documents;
        Views = views;
        foreach (var document in documents)
        {
            _byKey[(string)document["SurrogateKey"]!] = document;
        }
    }

    /// <summary>The seed company: Id, ShortName, Name, TenantId and SignedInUserId.</summary>
    public JsonObject Company { get; }

    /// <summary>Every searchable document.</summary>
    public List<JsonObject> Documents { get; }

    /// <summary>Property configurations, one per element Type.</summary>
    public List<JsonObject> Views { get; }

    public string TenantId => (string)Company["TenantId"]!;

    /// <summary>Reads the seed folder and derives the facet fields the index computes from other fields.</summary>
    public static SearchIndex Load(string seedFolder)
    {
        JsonNode Read(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(seedFolder, file)), documentOptions: _seedOptions)!;
        List<JsonObject> ReadList(string file) => Read(file).AsArray().Select(x => x!.AsObject()).ToList();

        // Each job's elements sit in a seed file of their own: elements.json, elements.<job>.json.
        var elementFiles = Directory.GetFiles(seedFolder, "elements*.json").Select(Path.GetFileName).Order();
        var typeFacets = new Dictionary<string, string>();
        var documents = elementFiles.SelectMany(file => ReadList(file!)).Select(e => WithFacetFields(e, typeFacets)).Concat(ReadList("users.json")).Concat(ReadList("cultures.json")).ToList();
        // View configurations likewise: views.json, views.<job>.json.
        var views = Directory.GetFiles(seedFolder, "views*.json").Select(Path.GetFileName).Order().SelectMany(file => ReadList(file!)).ToList();
        var index = new SearchIndex(Read("company.json").AsObject(), documents, views);

        // The storage description is a document by key only (TENANT_storageInfo) whose Data holds the JSON text.
        var storageKey = index.TenantId.ToUpperInvariant() + "_storageInfo";
        index._byKey[storageKey] = new JsonObject
        {
            ["Id"] = storageKey,
            ["SurrogateKey"] = storageKey,
            ["Tenant"] = index.TenantId,
            ["Data"] = Read("storage.json").ToJsonString(),
        };
        return index;
    }

    /// <summary>True when the company (id or short name) and tenant are the seed's.</summary>
    public bool IsKnown(string? companyId, string? tenantId)
        => IsCompany(companyId) && string.Equals(tenantId, TenantId, StringComparison.OrdinalIgnoreCase);

    /// <summary>True when the company id or short name is the seed's.</summary>
    public bool IsCompany(string? companyId)
        => string.Equals(companyId, (string)Company["Id"]!, StringComparison.OrdinalIgnoreCase)
           || string.Equals(companyId, (string)Company["ShortName"]!, StringComparison.OrdinalIgnoreCase);

    public JsonObject? Find(string surrogateKey) => _byKey.GetValueOrDefault(surrogateKey);

    /// <summary>
    /// Adds the facetable string fields that hold a referenced value as JSON text: ConsolidatedTypeFacet
    /// from the type fields (one value per consolidated type and culture, taken from its first element, so
    /// elements of one type count together), ParticipantsFacet from Participants and the ElementRef facets
    /// from their lists.
    /// </summary>
    private static JsonObject WithFacetFields(JsonObject element, Dictionary<string, string> typeFacets)
    {
        string? S(string name) => element[name]?.GetValue<string>();
        var typeFacet = new JsonObject
        {
            ["AreaKey"] = element["ConsolidatedType"]?["Area"]?.DeepClone(),
            ["AreaName"] = S("AreaName"),
            ["ConsolidatedTypeKey"] = element["ConsolidatedType"]?["Key"]?.DeepClone(),
            ["ConsolidatedTypeName"] = S("ConsolidatedTypeName"),
            ["FacetKey"] = S("Facet"),
            ["FacetName"] = S("FacetName"),
            ["Lcid"] = element["Lcid"]?.DeepClone(),
            ["StereoTypeKey"] = S("Stereotype"),
            ["StereotypeName"] = S("StereotypeName"),
            ["TypeKey"] = S("Type"),
            ["TypeName"] = S("TypeName"),
        };
        var typeKey = $"{element["ConsolidatedType"]?["Key"]}_{element["Lcid"]}";
        if (!typeFacets.TryGetValue(typeKey, out var typeFacetText))
        {
            typeFacets[typeKey] = typeFacetText = typeFacet.ToJsonString();
        }

        element["ConsolidatedTypeFacet"] = new JsonArray(typeFacetText);
        foreach (var (source, facet) in new[] { ("Participants", "ParticipantsFacet"), ("Roles", "RolesFacet"), ("Organizations", "OrganizationsFacet"), ("Locations", "LocationsFacet"), ("Tags", "TagsFacet") })
        {
            if (element[source] is JsonArray items)
            {
                element[facet] = new JsonArray(items.Select(x => (JsonNode?)JsonValue.Create(x!.ToJsonString())).ToArray());
            }
        }

        // The index answers a change-type list with no values as an empty list, not a missing field.
        element["TypeOfChange"] ??= new JsonArray();
        return element;
    }
}
