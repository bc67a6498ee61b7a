// Part of the backend stand-in (stubs/Evvitor.Backend): the service bus route 002's IServiceBusApi sends requests to, and the action list the action center reads.
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.Backend.Search;

namespace Evvitor.Backend.Actions;

/// <summary>
/// The actions of the seed's tenant, keyed by id: those of Seed/actions.json and every request sent through the
/// service bus, each stored as an action.
/// </summary>
public sealed class ActionStore
{
    private static readonly JsonSerializerOptions _seedOptions = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip, Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>The stored actions with the storage (tenant) each belongs to.</summary>
    public ConcurrentDictionary<Guid, (string Tenant, UserAction Action)> Actions { get; } = new();

    public static ActionStore Load(string seedFolder)
    {
        var store = new ActionStore();
        var path = Path.Combine(seedFolder, "actions.json");
        foreach (var entry in JsonNode.Parse(File.ReadAllText(path), documentOptions: new() { CommentHandling = JsonCommentHandling.Skip })!.AsArray())
        {
            var action = entry.Deserialize<UserAction>(_seedOptions)!;
            store.Actions[action.Id] = (((string)entry!["Tenant"]!).ToLowerInvariant(), action);
        }

        return store;
    }
}

/// <summary>
/// Maps POST /api/servicebus (IServiceBusApi.SendRequest): the request (Json.NET, as the app writes it) is stored
/// as a not started action assigned to its assignee, with sender, assignee and participants involved; and
/// GET /api/servicebus/actions?companyId&amp;tenantId&amp;userId (IServiceBusApi.GetActions): the actions of that storage
/// the user is assigned to or involved in, newest first.
/// </summary>
public static class ActionRoutes
{
    public static IEndpointRouteBuilder MapActionRoutes(this IEndpointRouteBuilder app)
    {
        app.MapPost("/api/servicebus", async (HttpRequest request, SearchIndex index, ActionStore store) =>
        {
            RequestDto? sent;
            try
            {
                sent = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestDto>(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (Newtonsoft.Json.JsonException)
            {
                sent = null;
            }

            // The answer's text is what the modal shows, read as one of its resource keys.
            if (sent is null || string.IsNullOrWhiteSpace(sent.Title) || string.IsNullOrWhiteSpace(sent.SubType) || string.IsNullOrWhiteSpace(sent.Severity))
                return Results.BadRequest("SubmitRequest_Validation_Error");
            if (!index.IsKnown(sent.Company, sent.Context?.ProductInstanceId))
                return Results.BadRequest("SubmitRequest_ServiceBusOther_Error");

            var action = ToAction(sent, index);
            store.Actions[action.Id] = (sent.Context!.ProductInstanceId!.ToLowerInvariant(), action);
            return Results.NoContent();
        });
        app.MapGet("/api/servicebus/actions", (string? companyId, string? tenantId, Guid userId, SearchIndex index, ActionStore store) =>
            !index.IsKnown(companyId, tenantId)
                ? Results.NotFound()
                : Results.Ok(store.Actions.Values
                    .Where(x => x.Tenant == tenantId!.ToLowerInvariant() && (x.Action.UserId == userId || x.Action.InvolvedUserIds.Contains(userId)))
                    .Select(x => x.Action)
                    .OrderByDescending(x => x.StartDate)));
        return app;
    }

    /// <summary>The action a request becomes; its severity gives the priority (urgent is high).</summary>
    private static UserAction ToAction(RequestDto sent, SearchIndex index)
    {
        var assignee = UserId(sent.AssignedTo, index);
        return new UserAction
        {
            Id = Guid.TryParse(sent.Id, out var id) ? id : Guid.NewGuid(),
            Name = sent.Title!,
            Description = sent.Description ?? string.Empty,
            DueDate = sent.DueDate ?? DateTime.MinValue,
            StartDate = sent.SentOn,
            State = State.NotStarted,
            Type = ActionType.User,
            Priority = sent.Severity!.ToLowerInvariant() switch { "low" => Priority.Low, "medium" => Priority.Medium, _ => Priority.High },
            UserId = assignee,
            ProcessDefinitionId = Guid.TryParse(sent.RelatedTo?.Id, out var element) ? element : Guid.Empty,
            InvolvedUserIds = new[] { UserId(sent.SentBy, index), assignee }
                .Concat((sent.Participants ?? []).Select(p => UserId(p, index)))
                .Where(x => x != Guid.Empty).Distinct().ToImmutableArray(),
        };
    }

    /// <summary>A user's id as sent, or looked up by the full name the app sends instead when it mails from the navigator.</summary>
    private static Guid UserId(string? idOrName, SearchIndex index)
        => Guid.TryParse(idOrName, out var id) ? id
            : index.Documents.FirstOrDefault(d => (string?)d["Type"] == "user" && string.Equals((string?)d["Name"], idOrName, StringComparison.OrdinalIgnoreCase))
                is { } user && Guid.TryParse((string?)user["ContainerId"], out var found) ? found : Guid.Empty;
}
