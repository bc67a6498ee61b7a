// Part of the backend stand-in (stubs/Evvitor.Backend): the chat service's route under /api/openai. No chat model
// is behind it: the answer is built from the question and the seed elements whose names match its words.
using System.Text.Json;
using System.Text.Json.Nodes;
using Evvitor.Backend.Search;
using Evvitor.Service.OpenAI.Responses;
using Evvitor.Service.OpenAI.Shared.Model.Chat;

namespace Evvitor.Backend.Chat;

/// <summary>
/// Maps POST /api/openai/chat (Evvitor.Service.OpenAI's ChatClientV2): reads a <see cref="ChatRequestV2"/> for the
/// seed's company and storage and streams its answer as NDJSON, one <see cref="ChatStreamResponse"/> a line: the
/// citations (the current versions of the seed elements whose names share the most words with the last user
/// message), the answer's text in parts, in which "[docN]" marks the N-th citation, then the finished answer with
/// follow-up questions about the elements the first cited one contains.
/// </summary>
public static class ChatRoutes
{
    private const int MaxCitations = 3;

    private static readonly HashSet<string> StopWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "the", "and", "for", "about", "what", "which", "who", "whom", "how", "does", "tell", "with", "this", "that",
        "are", "was", "can", "you", "our", "into", "from", "more", "show", "find", "there", "their", "when", "where",
    };

    public static IEndpointRouteBuilder MapChatRoutes(this IEndpointRouteBuilder app)
    {
        app.MapPost("/api/openai/chat", async (ChatRequestV2 request, SearchIndex index, HttpResponse response) =>
        {
            if (!index.IsKnown(request.CompanyId, request.StorageId.ToString()))
            {
                return Results.NotFound();
            }

            var question = request.Messages?.LastOrDefault(m => m.Role == ChatRole.User)?.Content;
            if (string.IsNullOrWhiteSpace(question))
            {
                return Results.BadRequest("The conversation has no question.");
            }

            var cited = Matches(index, question).Take(MaxCitations).ToList();
            var (message, intents) = Answer(index, cited);

            response.ContentType = "application/x-ndjson";
            await WriteLine(response, new ChatStreamResponse
            {
                Citations = cited.Select(e => new ChatElementRef { ContainerId = Text(e, "ContainerId"), VersionId = Text(e, "VersionId"), Name = Text(e, "Name") }).ToList(),
            });
            foreach (var part in Parts(message))
            {
                await WriteLine(response, new ChatStreamResponse { Part = part });
            }

            await WriteLine(response, new ChatStreamResponse { Finished = new ChatResponseV2 { Message = message, Intents = intents } });
            return Results.Empty;
        });
        return app;
    }

    /// <summary>The current element versions of the seed tenant whose names share words with the question, most shared words first.</summary>
    private static IEnumerable<JsonObject> Matches(SearchIndex index, string question)
    {
        var words = Words(question).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return index.Documents
            .Where(d => d["ContainerId"] is not null && d["VersionId"] is not null && (string?)d["Type"] != "user"
                && d["IsCurrentVersion"]?.GetValue<bool>() == true
                && string.Equals((string?)d["Tenant"], index.TenantId, StringComparison.OrdinalIgnoreCase))
            .Select(d => (Element: d, Score: Words(Text(d, "Name")).Count(words.Contains)))
            .Where(x => x.Score > 0)
            .OrderByDescending(x => x.Score)
            .ThenBy(x => Text(x.Element, "Name"), StringComparer.OrdinalIgnoreCase)
            .Select(x => x.Element)
            .DistinctBy(d => Text(d, "ContainerId"), StringComparer.OrdinalIgnoreCase);
    }

    private static (string Message, List<string> Intents) Answer(SearchIndex index, List<JsonObject> cited)
    {
        if (cited.Count == 0)
        {
            return ("I found no element in this process portal whose name matches your question. "
                + "Ask about a process, task, role or document by its name.", []);
        }

        // A sentence ends before each "[docN]" marker, so the app links it to the cited element: no periods inside.
        var sentences = cited.Select((e, i) =>
            $"{Text(e, "Name")} ({Text(e, "TypeName")}): {Text(e, "Description").Replace('.', ',').TrimEnd(',', ' ')}[doc{i + 1}]");
        var message = $"I found {cited.Count} element{(cited.Count == 1 ? "" : "s")} in this process portal that match your question. "
            + string.Join(". ", sentences) + ".";

        var intents = (cited[0]["ContentElements"]?.AsArray() ?? [])
            .Select(c => $"Tell me about {(string?)c?["Name"]}")
            .Take(2)
            .ToList();
        return (message, intents);
    }

    /// <summary>The answer in parts of a few words each, as a model streams it.</summary>
    private static IEnumerable<string> Parts(string message)
    {
        var words = message.Split(' ');
        for (var i = 0; i < words.Length; i += 4)
        {
            yield return string.Join(' ', words.Skip(i).Take(4)) + (i + 4 < words.Length ? " " : "");
        }
    }

    private static IEnumerable<string> Words(string text)
        => text.Split((char[])[' ', ',', '.', '?', '!', ':', ';', '(', ')', '"', '\'', '/', '-'], StringSplitOptions.RemoveEmptyEntries)
            .Where(w => w.Length >= 3 && !StopWords.Contains(w));

    private static string Text(JsonObject element, string name) => (string?)element[name] ?? string.Empty;

    private static async Task WriteLine(HttpResponse response, ChatStreamResponse line)
    {
        await response.WriteAsync(JsonSerializer.Serialize(line, JsonSerializerOptions.Web) + "\n");
        await response.Body.FlushAsync();
    }
}
