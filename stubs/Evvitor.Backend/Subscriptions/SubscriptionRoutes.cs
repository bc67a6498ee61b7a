// Part of the backend stand-in (stubs/Evvitor.Backend): the subscription service routes 002's ISubscriptionApi calls.
using System.Collections.Immutable;
using System.Globalization;
using System.Text.Json.Nodes;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.Backend.Navigator;
using Evvitor.Backend.Search;
using Newtonsoft.Json;
using GetSubscriptionsDto = Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request.GetSubscriptionsRequest.GetSubscriptionsDto;

namespace Evvitor.Backend.Subscriptions;

/// <summary>
/// Maps /api/subscription/... (002's ISubscriptionApi: companyId and tenantId in the query string, bodies in camelCase
/// with enums as numbers). Groups are created, queried (type, ownership, text, sorted by title, paged), patched,
/// deleted and pinned per signed-in user; a static group holds the elements subscribed to it, a dynamic group the
/// current elements related to all elements of one of its filter clauses. Only the seed's company and storage are served.
/// </summary>
public static class SubscriptionRoutes
{
    private const string SubscriptionsRoute = "/api/subscription/subscriptions";
    private const string GroupsRoute = "/api/subscription/subscriptiongroups";

    public static IEndpointRouteBuilder MapSubscriptionRoutes(this IEndpointRouteBuilder app)
    {
        app.MapPost(GroupsRoute + "/query", async (string? companyId, string? tenantId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId) || await Read<GetSubscriptionGroupsRequest.GetSubscriptionGroupsDto>(request) is not { } query)
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            var filter = query.SubscriptionGroupFilter;
            var culture = query.CultureName;
            return Json(store.Locked(groups =>
            {
                var found = groups.Values.Where(g => g.IsVisibleTo(user))
                    .Where(g => filter?.Types is not { Count: > 0 } types || types.Contains(g.Type))
                    .Where(g => filter?.Ownerships is not { Count: > 0 } ownerships || ownerships.Any(o => HasOwnership(g, user, o)))
                    .Where(g => string.IsNullOrWhiteSpace(filter?.SearchText) || g.Titles.Values.Any(t => t.Contains(filter.SearchText.Trim('*'), StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(g => Title(g, culture), StringComparer.CurrentCultureIgnoreCase).ToList();
                if (query.SubscriptionGroupsSortOrder == App.Navigator.Models.SortOrder.Descending)
                {
                    found.Reverse();
                }

                return new ValueCollection<SubscriptionGroupDto>
                {
                    TotalCount = found.Count,
                    Values = Page(found, query.Paging).Select(g => ToDto(g, user, index, culture)).ToImmutableList(),
                };
            }));
        });

        app.MapPost(GroupsRoute, async (string? companyId, string? tenantId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId) || await Read<CreateSubscriptionGroupRequest.CreateSubscriptionGroupDto>(request) is not { } create
                || !create.Titles.Values.Any(t => !string.IsNullOrWhiteSpace(t)))
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            var group = new SubscriptionStore.Group
            {
                Type = create.Type,
                Titles = create.Titles.Where(t => !string.IsNullOrWhiteSpace(t.Value)).ToDictionary(),
                FilterClauses = (create.FilterClauses ?? []).Select(c => c.ToList()).ToList(),
            };
            group.OwnerIds.AddRange(new[] { user }.Concat((create.OwnerIds ?? []).Select(Id)).Distinct(StringComparer.OrdinalIgnoreCase));
            group.UserIds.AddRange((create.UserIds ?? []).Select(Id).Distinct(StringComparer.OrdinalIgnoreCase));
            group.ElementIds.AddRange((create.Subscriptions ?? []).Select(s => Guid.TryParse(s.Id, out var id) ? id : Guid.Empty).Where(id => id != Guid.Empty).Distinct());
            store.Locked(groups => groups[group.Id] = group);
            return Results.Created($"{GroupsRoute}/{group.Id}", null);
        });

        app.MapPatch(GroupsRoute, async (string? companyId, string? tenantId, Guid subscriptionGroupId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId) || await Read<UpdateSubscriptionGroupRequest.PatchSubscriptionGroupDto>(request) is not { } patch)
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            return store.Locked(groups =>
            {
                if (!groups.TryGetValue(subscriptionGroupId, out var group) || !group.IsOwnedBy(user))
                {
                    return Results.NotFound();
                }

                if (patch.Titles is { } titles && titles.Values.Any(t => !string.IsNullOrWhiteSpace(t)))
                {
                    group.Titles = titles.Where(t => !string.IsNullOrWhiteSpace(t.Value)).ToDictionary();
                }

                if (patch.FilterClauses is { } clauses)
                {
                    group.FilterClauses = clauses.Select(c => c.ToList()).ToList();
                }

                Change(group.OwnerIds, patch.AddedOwnerIds?.Select(Upper), patch.RemovedOwnerIds?.Select(Upper));
                Change(group.UserIds, patch.AddedUserIds?.Select(Upper), patch.RemovedUserIds?.Select(Upper));
                Change(group.ElementIds, patch.AddedSubscriptionIds?.Select(Guid.Parse), patch.RemovedSubscriptionIds?.Select(Guid.Parse));
                return Json(ToDto(group, user, index, null));
            });
        });

        app.MapDelete(GroupsRoute, (string? companyId, string? tenantId, Guid subscriptionGroupId, SearchIndex index, SubscriptionStore store) =>
        {
            var user = UserId(index);
            return index.IsKnown(companyId, tenantId) && store.Locked(groups =>
                groups.TryGetValue(subscriptionGroupId, out var group) && group.IsOwnedBy(user) && groups.Remove(subscriptionGroupId))
                ? Json(true) : Results.NotFound();
        });

        app.MapPost(GroupsRoute + "/pin", (string? companyId, string? tenantId, Guid subscriptionGroupId, SearchIndex index, SubscriptionStore store) =>
            Pin(companyId, tenantId, subscriptionGroupId, index, store, pin: true));
        app.MapDelete(GroupsRoute + "/pin", (string? companyId, string? tenantId, Guid subscriptionGroupId, SearchIndex index, SubscriptionStore store) =>
            Pin(companyId, tenantId, subscriptionGroupId, index, store, pin: false));

        app.MapPost(GroupsRoute + "/usersettings", (string? companyId, string? tenantId, string? cultureName, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId))
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            return Json(store.Locked(groups => new PinnedSubscriptionGroupsDto
            {
                Values = store.Pins(user).Where(groups.ContainsKey).Select(id => groups[id]).Where(g => g.IsVisibleTo(user))
                    .Select(g => ToDto(g, user, index, cultureName)).ToImmutableList(),
            }));
        });

        app.MapPost(GroupsRoute + "/filters", (string? companyId, string? tenantId, Guid subscriptionGroupId, string? cultureName, SearchIndex index, SubscriptionStore store) =>
        {
            var user = UserId(index);
            var clauses = store.Locked(groups => index.IsKnown(companyId, tenantId) && groups.TryGetValue(subscriptionGroupId, out var g) && g.IsVisibleTo(user)
                ? g.FilterClauses.Select(c => c.ToList()).ToList() : null);
            return clauses is null ? Results.NotFound() : Json(new ExtendedFilterDto
            {
                Values = clauses.Select(c => c.Select(id => Current(index, cultureName).FirstOrDefault(d => SameId(d["ContainerId"], id)) is { } d
                    ? new FilterTypeDto { Id = id.ToString(), Name = (string?)d["Name"], Type = (string?)d["Type"], TypeName = (string?)d["TypeName"] }
                    : new FilterTypeDto { Id = id.ToString() }).ToImmutableList()).ToImmutableList(),
            });
        });

        app.MapPost(GroupsRoute + "/owners", (string? companyId, string? tenantId, Guid subscriptionGroupId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
            Members(companyId, tenantId, subscriptionGroupId, request, index, store, g => g.OwnerIds));
        app.MapPost(GroupsRoute + "/users", (string? companyId, string? tenantId, Guid subscriptionGroupId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
            Members(companyId, tenantId, subscriptionGroupId, request, index, store, g => g.UserIds));

        app.MapPut(SubscriptionsRoute, async (string? companyId, string? tenantId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId) || await Read<AddSubscriptionsRequest.AddSubscriptionsDto>(request) is not { } add)
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            return store.Locked(groups =>
            {
                var targets = (add.SubscriptionGroupIds ?? []).Select(id => groups.GetValueOrDefault(id)).ToList();
                if (targets.Any(g => g is null || g.Type != SubscriptionGroupType.Static || !g.IsVisibleTo(user)))
                {
                    return Results.NotFound();
                }

                foreach (var group in targets)
                {
                    group!.ElementIds.AddRange((add.ElementIds ?? []).Where(id => !group.ElementIds.Contains(id)));
                }

                return targets.FirstOrDefault() is { } first ? Json(ToDto(first, user, index, null)) : Json(new SubscriptionGroupDto());
            });
        });

        app.MapDelete(SubscriptionsRoute, (string? companyId, string? tenantId, Guid subscriptionGroupId, Guid subscriptionId, SearchIndex index, SubscriptionStore store) =>
        {
            var user = UserId(index);
            return index.IsKnown(companyId, tenantId) && store.Locked(groups =>
                groups.TryGetValue(subscriptionGroupId, out var g) && g.IsVisibleTo(user) && g.ElementIds.Remove(subscriptionId))
                ? Json(true) : Results.NotFound();
        });

        app.MapPost(SubscriptionsRoute + "/groups", (string? companyId, string? tenantId, Guid elementId, SearchIndex index, SubscriptionStore store) =>
        {
            var user = UserId(index);
            return !index.IsKnown(companyId, tenantId) ? Results.BadRequest() : Json(new SubscriptionWithSubscriptionGroupDto
            {
                Values = store.Locked(groups => groups.Values.Where(g => g.IsVisibleTo(user) && g.ElementIds.Contains(elementId)).Select(g => g.Id.ToString()).ToImmutableList()),
            });
        });

        app.MapPost(SubscriptionsRoute, async (string? companyId, string? tenantId, Guid subscriptionGroupId, HttpRequest request, SearchIndex index, SubscriptionStore store) =>
        {
            if (!index.IsKnown(companyId, tenantId) || await Read<GetSubscriptionsDto>(request) is not { } query)
            {
                return Results.BadRequest();
            }

            var user = UserId(index);
            var group = store.Locked(groups => groups.TryGetValue(subscriptionGroupId, out var g) && g.IsVisibleTo(user)
                ? (g.Type, Elements: g.ElementIds.ToList(), Clauses: g.FilterClauses.Select(c => c.ToList()).ToList()) : default);
            if (group.Elements is null)
            {
                return Results.NotFound();
            }

            var documents = Current(index, query.CultureName)
                .Where(d => group.Type == SubscriptionGroupType.Dynamic
                    ? group.Clauses.Any(c => c.Count > 0 && c.All(id => IsRelated(d, id)))
                    : group.Elements.Any(id => SameId(d["ContainerId"], id)))
                .ToList();
            return Json(Answer(documents, query));
        });

        return app;
    }

    /// <summary>The page of a group's documents the query asks for, with the participants and element types of the whole group.</summary>
    private static FacetedValueCollection<UserDto, SubscriptionDto> Answer(List<JsonObject> documents, GetSubscriptionsDto query)
    {
        var filter = query.SubscriptionFilter ?? new SubscriptionFilter();
        var text = filter.SearchText?.Trim().Trim('*');
        var found = documents
            .Where(d => filter.ElementTypes is not { Count: > 0 } types || types.Any(t => t == (string?)d["ConsolidatedType"]?["Key"] || t == (string?)d["Type"]))
            .Where(d => filter.AuthorIds is not { Count: > 0 } ids || ids.Any(id => SameId(d["Author"]?["UserId"], id)))
            .Where(d => filter.ResponsibleIds is not { Count: > 0 } ids || ids.Any(id => SameId(d["Responsible"]?["UserId"], id)))
            .Where(d => string.IsNullOrEmpty(text) || ((string?)d["Name"] ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase)
                || ((string?)d["Description"] ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase))
            .Where(d => filter.ValidFromLower is not { } lower || Date(d, "ValidFrom") >= lower)
            .Where(d => filter.ValidFromUpper is not { } upper || Date(d, "ValidFrom") < upper);
        found = query.SortOrder switch
        {
            SortOrder.NameDescending => found.OrderByDescending(d => (string?)d["Name"]),
            SortOrder.ChangedOnAscending => found.OrderBy(d => Date(d, "ChangedOn")),
            SortOrder.ChangedOnDescending => found.OrderByDescending(d => Date(d, "ChangedOn")),
            SortOrder.ReleasedOnAscending => found.OrderBy(d => Date(d, "ReleasedOn")),
            SortOrder.ReleasedOnDescending => found.OrderByDescending(d => Date(d, "ReleasedOn")),
            SortOrder.ValidFromAscending => found.OrderBy(d => Date(d, "ValidFrom")),
            SortOrder.ValidFromDescending => found.OrderByDescending(d => Date(d, "ValidFrom")),
            SortOrder.ConsolidatedTypeNameAscending => found.OrderBy(d => (string?)d["ConsolidatedTypeName"]),
            SortOrder.ConsolidatedTypeNameDescending => found.OrderByDescending(d => (string?)d["ConsolidatedTypeName"]),
            _ => found.OrderBy(d => (string?)d["Name"]),
        };
        var list = found.ToList();
        return new FacetedValueCollection<UserDto, SubscriptionDto>
        {
            TotalCount = list.Count,
            Values = Page(list, query.Paging).Select(ToSubscription).ToImmutableList(),
            Participants = documents.SelectMany(d => new[] { d["Author"], d["Responsible"] }).OfType<JsonObject>()
                .Where(u => Guid.TryParse((string?)u["UserId"], out _)).DistinctBy(u => ((string)u["UserId"]!).ToUpperInvariant())
                .Select(u => new UserDto { Id = (string)u["UserId"]!, Name = (string?)u["Name"] ?? string.Empty, Email = (string?)u["Email"] ?? string.Empty })
                .ToImmutableList(),
            ElementTypes = documents.GroupBy(d => (string?)d["ConsolidatedType"]?["Key"] ?? (string?)d["Type"] ?? string.Empty)
                .Select(g => new AggregatedElementTypeInfo
                {
                    AreaKey = (string?)g.First()["ConsolidatedType"]?["Area"] ?? (string?)g.First()["Area"],
                    AreaName = (string?)g.First()["AreaName"],
                    ConsolidatedTypeKey = g.Key,
                    ConsolidatedTypeName = (string?)g.First()["ConsolidatedTypeName"],
                    Count = g.Count(),
                    StereoTypeKey = (string?)g.First()["Stereotype"],
                    TypeKey = (string?)g.First()["Type"],
                }).ToImmutableList(),
        };
    }

    private static SubscriptionDto ToSubscription(JsonObject d) => new()
    {
        Id = (string?)d["ContainerId"] ?? string.Empty,
        ContainerId = (string?)d["ContainerId"] ?? string.Empty,
        VersionId = (string?)d["VersionId"] ?? string.Empty,
        Name = (string?)d["Name"] ?? string.Empty,
        Description = (string?)d["Description"] ?? string.Empty,
        Type = (string?)d["Type"] ?? string.Empty,
        TypeName = (string?)d["TypeName"] ?? string.Empty,
        ConsolidatedTypeName = (string?)d["ConsolidatedTypeName"] ?? string.Empty,
        State = (string?)d["StateName"] ?? string.Empty,
        Version = (string?)d["Version"] ?? string.Empty,
        ValidFrom = Date(d, "ValidFrom"),
        ReleasedOn = Date(d, "ReleasedOn"),
        Author = new AuthorDto { Name = (string?)d["Author"]?["Name"] ?? string.Empty },
        Responsible = new ResponsibleDto { Name = (string?)d["Responsible"]?["Name"] ?? string.Empty },
    };

    private static SubscriptionGroupDto ToDto(SubscriptionStore.Group g, string user, SearchIndex index, string? culture) => new()
    {
        Id = g.Id.ToString(),
        Type = g.Type,
        Titles = g.Titles.ToImmutableDictionary(),
        IsOwned = g.IsOwnedBy(user),
        IsShared = g.IsOwnedBy(user) && (g.UserIds.Count > 0 || g.OwnerIds.Count > 1),
        IsInvited = !g.IsOwnedBy(user),
        OwnerIds = [.. g.OwnerIds],
        UserIds = [.. g.UserIds],
        FilterClauses = g.FilterClauses.Select(c => c.ToImmutableList()).ToImmutableList(),
        SubscriptionCount = g.Type == SubscriptionGroupType.Dynamic
            ? Current(index, culture).Count(d => g.FilterClauses.Any(c => c.Count > 0 && c.All(id => IsRelated(d, id))))
            : g.ElementIds.Count,
    };

    private static bool HasOwnership(SubscriptionStore.Group g, string user, SubscriptionGroupOwnership ownership) => ownership switch
    {
        SubscriptionGroupOwnership.Owned => g.IsOwnedBy(user),
        SubscriptionGroupOwnership.Shared => g.IsOwnedBy(user) && (g.UserIds.Count > 0 || g.OwnerIds.Count > 1),
        SubscriptionGroupOwnership.Invited => !g.IsOwnedBy(user),
        _ => g.IsVisibleTo(user),
    };

    private static IResult Pin(string? companyId, string? tenantId, Guid groupId, SearchIndex index, SubscriptionStore store, bool pin)
    {
        var user = UserId(index);
        return index.IsKnown(companyId, tenantId) && store.Locked(groups =>
        {
            if (!groups.TryGetValue(groupId, out var g) || !g.IsVisibleTo(user))
            {
                return false;
            }

            var pins = store.Pins(user);
            pins.Remove(groupId);
            if (pin)
            {
                pins.Add(groupId);
            }

            return true;
        }) ? Json(true) : Results.NotFound();
    }

    /// <summary>The owners or users of a group as the seed's user documents, filtered by the search text and paged.</summary>
    private static async Task<IResult> Members(string? companyId, string? tenantId, Guid groupId, HttpRequest request, SearchIndex index, SubscriptionStore store,
        Func<SubscriptionStore.Group, List<string>> members)
    {
        var query = await Read<GetSubscriptionGroupUsersRequest>(request) ?? new GetSubscriptionGroupUsersRequest();
        var user = UserId(index);
        var ids = store.Locked(groups => index.IsKnown(companyId, tenantId) && groups.TryGetValue(groupId, out var g) && g.IsVisibleTo(user) ? members(g).ToList() : null);
        if (ids is null)
        {
            return Results.NotFound();
        }

        var text = query.SearchText?.Trim().Trim('*');
        var users = ids.Select(id => index.Documents.FirstOrDefault(d => (string?)d["Type"] == "user" && SameId(d["ContainerId"], id)) is { } d
                ? new UserDto { Id = id, Name = (string?)d["Name"] ?? string.Empty, Email = (string?)d["UserEmail"] ?? string.Empty }
                : new UserDto { Id = id })
            .Where(u => string.IsNullOrEmpty(text) || u.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || u.Email.Contains(text, StringComparison.OrdinalIgnoreCase))
            .ToList();
        return Json(new ValueCollection<UserDto> { TotalCount = users.Count, Values = Page(users, query.Paging).ToImmutableList() });
    }

    private static void Change<T>(List<T> list, IEnumerable<T>? added, IEnumerable<T>? removed)
    {
        list.AddRange((added ?? []).Where(x => !list.Contains(x)).Distinct());
        list.RemoveAll(x => (removed ?? []).Contains(x));
    }

    /// <summary>The current versions of the seed's elements in the culture asked for (by name), else in the first culture each has.</summary>
    private static IEnumerable<JsonObject> Current(SearchIndex index, string? cultureName)
    {
        var lcid = 1033;
        try
        {
            lcid = string.IsNullOrWhiteSpace(cultureName) ? lcid : CultureInfo.GetCultureInfo(cultureName).LCID;
        }
        catch (CultureNotFoundException)
        {
        }

        return index.Documents
            .Where(d => (bool?)d["IsCurrentVersion"] == true && d["ConsolidatedType"] is not null && d["ContainerId"] is not null)
            .GroupBy(d => ((string)d["ContainerId"]!).ToUpperInvariant())
            .Select(g => g.FirstOrDefault(d => (int?)d["Lcid"] == lcid) ?? g.First());
    }

    private static bool IsRelated(JsonObject document, Guid elementId)
        => new[] { document["AggregatedRelations"], document["AggregatedReverseRelations"] }.OfType<JsonArray>()
            .SelectMany(a => a).Any(r => SameId(r?["ContainerId"], elementId));

    private static bool SameId(JsonNode? node, Guid id) => Guid.TryParse((string?)node, out var parsed) && parsed == id;

    private static bool SameId(JsonNode? node, string id) => Guid.TryParse(id, out var parsed) && SameId(node, parsed);

    private static DateTime? Date(JsonObject d, string name) => DateTime.TryParse((string?)d[name], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var date) ? date : null;

    private static IEnumerable<T> Page<T>(IEnumerable<T> items, Paging? paging)
        => paging is { PageSize: > 0 } p ? items.Skip((Math.Max(1, p.Page) - 1) * p.PageSize).Take(p.PageSize) : items;

    private static string Title(SubscriptionStore.Group g, string? culture)
        => (culture is not null && g.Titles.TryGetValue(culture, out var title) ? title : g.Titles.Values.FirstOrDefault()) ?? string.Empty;

    private static string Id(Guid id) => id.ToString().ToUpperInvariant();

    private static string Upper(string id) => id.ToUpperInvariant();

    /// <summary>The seed's signed-in user (company.json SignedInUserId): every group is read and changed from that user's side.</summary>
    private static string UserId(SearchIndex index) => (string)index.Company["SignedInUserId"]!;

    private static async Task<T?> Read<T>(HttpRequest request) where T : class
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync(), NavigatorSeed.Json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value, NavigatorSeed.Json), "application/json");
}
