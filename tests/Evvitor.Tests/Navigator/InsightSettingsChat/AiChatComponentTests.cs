/*
 * Drives AiChatComponent in a NavigatorContext whose fake server streams an NDJSON answer from
 * /api/openai/chat one line at a time: citations first, then text parts, then a finished message
 * with suggested intents. Each test opens the panel, types a question and presses Enter, then
 * checks how the answer and its citations render. The first test also checks the request that was
 * sent; the second closes the panel while the answer streams.
 */
using Bunit;
using Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>The AI chat: a question goes out with the conversation, its streamed answer links the cited elements.</summary>
public class AiChatComponentTests
{
    /// <summary>
    /// Used both in the streamed citation and in the journal link the answer must produce.
    /// </summary>
    private const string VersionId = "9a1de644-815e-46d1-bb8f-aa1837f8a88b";

    [Fact]
    public void AnswerLinksTheCitedElementToItsJournalAndOffersTheSuggestions()
    {
        using var context = new NavigatorContext();
        // Each line is delayed 20 ms, so the parts arrive one after another.
        context.Answers["/api/openai/chat"] = ("application/x-ndjson", string.Join('\n',
            $$"""{"citations":[{"containerId":"17fc695a-07a0-4a6e-8822-e8f36c031199","versionId":"{{VersionId}}","name":"Order to Cash"}]}""",
            """{"part":"I found one element. Order to Cash (Process): "}""",
            """{"part":"End-to-end order handling[doc1]."}""",
            """{"finished":{"message":"I found one element. Order to Cash (Process): End-to-end order handling[doc1].","intents":["Tell me about Invoicing"]}}"""));
        var chat = context.Render<AiChatComponent>();

        // This button opens and closes the chat panel.
        chat.Find("button.rounded-full").Click();
        chat.Find("textarea").Input("What is Order to Cash?");
        chat.Find("textarea").KeyUp("Enter");

        // Messages aligned to the end are the user's question and the suggested intent.
        chat.WaitForAssertion(() => Assert.Equal(["What is Order to Cash?", "Tell me about Invoicing"],
            chat.FindAll(".sy-ai-chat--messageflow.items-end").Select(m => m.TextContent.Trim())), TimeSpan.FromSeconds(10));
        // The cited text becomes a link to the version's journal, without the [doc1] marker.
        Assert.Equal("Order to Cash (Process): End-to-end order handling", chat.Find($"a[href$='/journal/{VersionId}']").TextContent);
        Assert.Equal("1. Order to Cash", chat.Find(".sy-tag").TextContent);
        var (request, body) = Assert.Single(context.Sent);
        Assert.Equal(HttpMethod.Post, request.Method);
        Assert.Contains("\"companyId\":\"demo\"", body);
        // The question goes out as a User message in the conversation.
        Assert.Contains("\"content\":\"What is Order to Cash?\",\"role\":\"User\"", body);
    }

    [Fact]
    public void AnswerThatFinishesWhileThePanelIsClosedKeepsItsCitation()
    {
        using var context = new NavigatorContext();
        context.Answers["/api/openai/chat"] = ("application/x-ndjson", string.Join('\n',
            $$"""{"citations":[{"containerId":"17fc695a-07a0-4a6e-8822-e8f36c031199","versionId":"{{VersionId}}","name":"Order to Cash"}]}""",
            """{"part":"I found one element. Order to Cash (Process): End-to-end order handling[doc1]."}""",
            """{"finished":{"message":"I found one element. Order to Cash (Process): End-to-end order handling[doc1].","intents":[]}}"""));
        var chat = context.Render<AiChatComponent>();

        chat.Find("button.rounded-full").Click();
        chat.Find("textarea").Input("What is Order to Cash?");
        chat.Find("textarea").KeyUp("Enter");
        // Closes the panel while the answer is still streaming.
        chat.Find("button.rounded-full").Click();
        chat.WaitForAssertion(() => Assert.Empty(chat.FindAll("textarea")));
        // A local storage write is awaited before the panel is reopened.
        chat.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "localStorage.setItem"), TimeSpan.FromSeconds(10));
        chat.Find("button.rounded-full").Click();

        chat.WaitForAssertion(() => Assert.Equal("Order to Cash (Process): End-to-end order handling",
            chat.Find($"a[href$='/journal/{VersionId}']").TextContent));
        Assert.Equal("1. Order to Cash", chat.Find(".sy-tag").TextContent);
    }
}
