/*
 * Runs a floating AI chat panel that streams assistant answers from a chat client, renders them as
 * Markdown with citation links, and keeps the conversation per user in browser local storage.
 * Initialization subscribes to the client's events, starts the connection and reloads the stored
 * history, and disposal undoes the subscriptions and stops the connection. A streamed answer uses
 * four events: start clears the citation state, each part is appended and rerendered, citations
 * arrive as a list, and finish renumbers "[docN]" markers by first use before storing the message.
 * GetHtml and GetOrAddUsedCitation share the citation fields, so rendering during streaming
 * already fixes the order that the finish handler relies on.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.UI.Features.AiChatFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Blazored.LocalStorage;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.RichTextEditor;
using Evvitor.Base;
using Evvitor.Service.Profile.Models;
using Refit;
using Evvitor.App.Canvas.Models;
using System.Threading.Tasks;
using Evvitor.Service.Graphic.Models;
using Evvitor.Service.OpenAI.Client.Messaging;
using Evvitor.Service.OpenAI.Shared.Model.Chat;
using Markdig;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

[Authorize]
public sealed class AiChatComponent : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// The Guid makes the id unique per instance, so the id passed to the scroll call after each
    /// render cannot collide with another instance's container.
    /// </summary>
    private string MessageContainerId { get; } = $"aichat_{Guid.NewGuid():N}";

    private List<AiChatMessage> ChatMessages { get; } = new();

    private MessageInputComponent _messageInputComponent;

    /// <summary>
    /// These are the citations of the answer being streamed, keyed from 0 in the order the server
    /// sent them, so a marker "[docN]" refers to key N - 1.
    /// </summary>
    private Dictionary<int, ChatElementRef> _citations = new Dictionary<int, ChatElementRef>();

    /// <summary>
    /// Holds the raw marker numbers of the current answer in the order they were first seen. A
    /// number's position plus one is the number shown to the user.
    /// </summary>
    private List<int> _usedCitations = new List<int>();

    /// <summary>
    /// Raw HTML in the model's text is not passed through as markup. GetHtml adds its own links and
    /// superscripts after conversion.
    /// </summary>
    private static readonly MarkdownPipeline MarkdownPipeline = new MarkdownPipelineBuilder().DisableHtml().Build();

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IActionSubscriber ActionSubscriber { get; init; }

    [Inject]
    private IChatClientV2 ChatClient { get; init; }

    private string CurrentMessageContent { get; set; }

    [Inject]
    private IState<GlobalState> GlobalState { get; init; }

    [Inject]
    private IJSRuntime JSRuntime { get; init; }

    [Inject]
    private ILocalStorageService LocalStorageService { get; init; }

    [Inject]
    private ILogger<AiChatComponent> Logger { get; init; }

    private bool IsOpen { get; set; }

    private IJSObjectReference _module = null;


    /// <summary>
    /// Detaches the handlers attached in OnInitializedAsync before stopping the connection, so
    /// later client events no longer call into this component.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        ChatClient.ChatMessageStartReceived -= OnChatMessageStartReceived;
        ChatClient.ChatMessagePartReceived -= OnChatMessagePartReceived;
        ChatClient.ChatMessageFinishedReceived -= OnChatMessageFinishedReceived;
        ChatClient.ChatMessageCitationsReceived -= OnChatMessageCitationsReceived;
        ChatClient.ConnectionClosed -= OnConnectionClosed;
        ChatClient.ConnectionReconnecting -= OnConnectionReconnecting;
        ChatClient.ConnectionReconnected -= OnConnectionReconnected;
        await ChatClient.StopAsync();
    }

    /// <summary>
    /// The first render loads the script module. Each later render, once the module is loaded,
    /// calls scrollAiChatToBottom with this component's container id.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/ai-chat.js");
        }

        if (!firstRender && _module is not null)
        {
            await JSRuntime.InvokeVoidAsync("scrollAiChatToBottom", MessageContainerId);
        }
    }

    /// <summary>
    /// The handlers are attached before StartAsync so they are in place for anything the new
    /// connection raises. The stored history is looked up by the current user's id, and a null
    /// result leaves the list empty.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        ChatClient.ChatMessageStartReceived += OnChatMessageStartReceived;
        ChatClient.ChatMessagePartReceived += OnChatMessagePartReceived;
        ChatClient.ChatMessageFinishedReceived += OnChatMessageFinishedReceived;
        ChatClient.ChatMessageCitationsReceived += OnChatMessageCitationsReceived;
        ChatClient.ConnectionClosed += OnConnectionClosed;
        ChatClient.ConnectionReconnecting += OnConnectionReconnecting;
        ChatClient.ConnectionReconnected += OnConnectionReconnected;
        await ChatClient.StartAsync();

        ChatMessages.Clear();
        List<AiChatMessage> messages =
            await LocalStorageUtils.GetAiChatMessagesAsync(LocalStorageService, GlobalState.Value.UserInfo.Id);
        if (messages is not null)
        {
            ChatMessages.AddRange(messages);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Each call site has a fixed sequence number, and each branch of the message loop uses its own
    /// (20, 23, 25, 27, 30), so the diff can tell user, cited, plain and suggestion blocks apart.
    /// Nested RenderFragments start again at 0 because each has its own sequence space.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The outer layer ignores pointer events so the page below stays usable; only the panel
        // and the toggle button turn them back on. An open panel dims the background on small
        // screens only.
        builder.AddAttribute(1, "class",
            "fixed z-[5] pt-16 pb-2 sm:pb-4 px-4 inset-0 pointer-events-none " +
            (IsOpen ? "bg-black/40 sm:bg-transparent" : ""));
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex flex-col items-center justify-end sm:items-end gap-2 h-full");

        if (IsOpen)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class",
                "pointer-events-auto flex flex-col bg-white rounded-xl shadow-xl w-full sm:w-[375px] overflow-hidden");

            // Header with the button to start a new chat
            builder.OpenElement(6, "header");
            builder.AddAttribute(7, "class",
                "flex flex-shrink-0 items-center justify-between gap-4 p-2 border-b border-trueGray-200");
            builder.AddMarkupContent(8,
                "<span class=\"ml-2 text-trueGray-400\"><i class=\"fa-solid fa-microchip-ai\"></i></span>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex items-stretch gap-1.5");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "class", "btn btn--ai");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartNewChat));
            builder.AddMarkupContent(14, "<i class=\"fa-sharp fa-stars fa-lg -translate-y-px\"></i>");
            builder.OpenElement(15, "span");
            builder.AddContent(16, Localizer["AiChat_StartNewChat"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Conversation
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "id", MessageContainerId);
            builder.AddAttribute(19, "class",
                "p-2 mr-0.5 mt-0.5 flex flex-1 flex-col gap-4 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full max-h-[425px]");

            // Only user and assistant roles are drawn, and messages with any other role are
            // skipped.
            foreach (AiChatMessage message in ChatMessages)
            {
                if (message.Message.Role == ChatRole.User)
                {
                    builder.OpenComponent<MessageFlowComponent>(20);
                    builder.AddComponentParameter(21, "ShowRight", true);
                    builder.AddComponentParameter(22, "Content", (RenderFragment)(flowBuilder =>
                    {
                        flowBuilder.OpenComponent<MessageComponent>(0);
                        flowBuilder.AddComponentParameter(1, "IsUser", true);
                        flowBuilder.AddComponentParameter(2, "Text", message.Message.Content);
                        flowBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                else if (message.Message.Role == ChatRole.Assistant)
                {
                    // Assistant messages with citations get a "Learn more" row of tags below the
                    // text. For messages built by the finish handler, the keys are already the
                    // renumbered 0-based positions, so key + 1 matches the superscript in the
                    // text.
                    if (message.Citations?.Count > 0)
                    {
                        builder.OpenComponent<MessageFlowComponent>(23);
                        builder.AddComponentParameter(24, "Content", (RenderFragment)(flowBuilder =>
                        {
                            flowBuilder.OpenComponent<MessageComponent>(0);
                            flowBuilder.AddComponentParameter(1, "Html", GetHtml(message.Message.Content, message.Citations));
                            flowBuilder.AddComponentParameter(2, "Results", (RenderFragment)(resultsBuilder =>
                            {
                                resultsBuilder.OpenComponent<ChatResultComponent>(0);
                                resultsBuilder.AddComponentParameter(1, "Title", "Learn more");
                                resultsBuilder.AddComponentParameter(2, "Content", (RenderFragment)(tagsBuilder =>
                                {
                                    foreach (KeyValuePair<int, ChatElementRef> citation in message.Citations)
                                    {
                                        // A zero VersionId falls back to the ContainerId. The
                                        // resulting id is what the tag hands to NavigateToJournal
                                        // when clicked.
                                        Guid containerId = Guid.Parse(citation.Value.VersionId);
                                        if (containerId == Guid.Empty)
                                        {
                                            containerId = Guid.Parse(citation.Value.ContainerId);
                                        }

                                        tagsBuilder.OpenComponent<Evvitor.Base.Components.Tag>(0);
                                        tagsBuilder.AddComponentParameter(1, "Id", containerId);
                                        tagsBuilder.AddComponentParameter(2, "Title", $"{citation.Key + 1}. {citation.Value.Name}");
                                        tagsBuilder.AddComponentParameter(3, "OnClick",
                                            EventCallback.Factory.Create<Guid>(this, NavigationService.NavigateToJournal));
                                        tagsBuilder.AddComponentParameter(4, "Color", "sky");
                                        tagsBuilder.CloseComponent();
                                    }
                                }));
                                resultsBuilder.CloseComponent();
                            }));
                            flowBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<MessageFlowComponent>(25);
                        builder.AddComponentParameter(26, "Content", (RenderFragment)(flowBuilder =>
                        {
                            flowBuilder.OpenComponent<MessageComponent>(0);
                            flowBuilder.AddComponentParameter(1, "Html", GetHtml(message.Message.Content, message.Citations));
                            flowBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }

                    // Intents become suggestion buttons, aligned right like user messages.
                    // Clicking one sends its title as a new user message.
                    if (message.Intents?.Count > 0)
                    {
                        builder.OpenComponent<MessageFlowComponent>(27);
                        builder.AddComponentParameter(28, "ShowRight", true);
                        builder.AddComponentParameter(29, "Content", (RenderFragment)(flowBuilder =>
                        {
                            foreach (string intent in message.Intents)
                            {
                                flowBuilder.OpenComponent<SuggestionComponent>(0);
                                flowBuilder.AddComponentParameter(1, "Title", intent);
                                flowBuilder.AddComponentParameter(2, "OnSuggestionClicked", (Action<string>)OnSuggestionClicked);
                                flowBuilder.CloseComponent();
                            }
                        }));
                        builder.CloseComponent();
                    }
                }
            }

            // Answer that is currently being received
            if (!string.IsNullOrWhiteSpace(CurrentMessageContent))
            {
                builder.OpenComponent<MessageFlowComponent>(30);
                builder.AddComponentParameter(31, "Content", (RenderFragment)(flowBuilder =>
                {
                    flowBuilder.OpenComponent<MessageComponent>(0);
                    flowBuilder.AddComponentParameter(1, "Html",
                        GetHtml(CurrentMessageContent, _citations, GetOrAddUsedCitation));
                    flowBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // Input
            builder.OpenComponent<MessageInputComponent>(32);
            // Tells the input whether the client is busy. The reference capture keeps the instance
            // so that StartNewChat can reset it.
            builder.AddComponentParameter(33, "IsProcessing", ChatClient.IsActive);
            builder.AddComponentParameter(34, "OnMessageSent",
                EventCallback.Factory.Create<string>(this, OnNewMessage));
            builder.AddComponentReferenceCapture(35,
                component => _messageInputComponent = (MessageInputComponent)component);
            builder.CloseComponent();

            builder.CloseElement();
        }

        // Toggle button
        builder.OpenElement(36, "button");
        builder.AddAttribute(37, "class", "pointer-events-auto btn btn--ai rounded-full animate-bg-slide");
        // Only flips IsOpen, and the EventCallback then rerenders the component, which adds or
        // removes the whole panel. Closing the panel leaves the conversation intact.
        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            IsOpen = !IsOpen;
        }));
        builder.OpenComponent<AiIconComponent>(39);
        builder.CloseComponent();
        builder.OpenElement(40, "span");
        builder.AddContent(41, Localizer["AiChat_NewChat"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Converts Markdown to HTML, then finds each run of text that ends in one or more "[docN]"
    /// markers. The text since the last period, newline or start becomes a link to the journal of
    /// the first marker's citation (key N - 1), and each marker becomes a superscript showing
    /// numberMapper(N). If that citation is missing, the text stays plain but the markers still
    /// become superscripts.
    /// </summary>
    private string GetHtml(string messageContent, Dictionary<int, ChatElementRef> citations,
        Func<int, int> numberMapper = null)
    {
        // Stored messages are already renumbered, so the default mapper shows N unchanged.
        numberMapper ??= i => i;
        string html = Markdown.ToHtml(messageContent, MarkdownPipeline);

        try
        {
            // Define the regex pattern with named capture groups
            Regex regex = new(
                @"(?<startcharacters>(\.|\n|^)\s*)(?<sentence>[^\.\n\[]+)(\[doc(?<number>\d+)\])+");

            // Replace matches using a lambda function
            return regex.Replace(html, m =>
            {
                // Only the first captured number chooses the link target. The sentence group
                // excludes periods, newlines and "[", so a match never reaches back past the
                // previous sentence.
                string number = m.Groups["number"].Captures[0].Value;
                if (citations?.TryGetValue(int.Parse(number) - 1, out ChatElementRef element) is true)
                {
                    Guid containerId = Guid.Parse(element.VersionId);
                    if (containerId == Guid.Empty)
                    {
                        containerId = Guid.Parse(element.ContainerId);
                    }

                    string navigationUrl = NavigationService.GetJournalUrl(containerId);
                    return
                        $"{m.Groups["startcharacters"].Value}<a href=\"/{navigationUrl}\">{m.Groups["sentence"].Value}</a>{string.Concat(m.Groups["number"].Captures.Select(c => $"<sup>{numberMapper(int.Parse(c.Value))}</sup>"))}";
                }

                return
                    $"{m.Groups["startcharacters"].Value}{m.Groups["sentence"].Value}{string.Concat(m.Groups["number"].Captures.Select(c => $"<sup>{numberMapper(int.Parse(c.Value))}</sup>"))}";
            });
        }
        catch (Exception e)
        {
            // An exception here, for example from a marker number too large for int or an id that
            // is not a Guid, is logged, and the converted HTML is shown without any citation
            // rewriting.
            Logger.LogError(e, "Error parsing chat response citations. Technical error message: {exception}",
                e.Message);
            return html;
        }
    }

    /// <summary>
    /// Returns the 1-based position of raw number i in first-use order and appends i if it is new.
    /// Starting from an empty list, 3 gives 1, then 1 gives 2, then 3 again gives 1. Rendering
    /// calls this repeatedly for the same text, so a repeat must return the same number without
    /// growing the list.
    /// </summary>
    private int GetOrAddUsedCitation(int i)
    {
        int index = _usedCitations.IndexOf(i);
        if (index >= 0)
        {
            return index + 1;
        }

        _usedCitations.Add(i);
        return _usedCitations.Count;
    }

    /// <summary>
    /// A null list keeps the previous citations. Resetting the used order makes numbering start
    /// over at the next render.
    /// </summary>
    private void OnChatMessageCitationsReceived(object sender, IReadOnlyCollection<ChatElementRef> e)
    {
        if (e is null)
        {
            return;
        }

        // Keys are 0-based here, like stored messages, so the minus one in GetHtml matches the raw
        // "[docN]" numbers used during streaming.
        _citations = e.Select((x, i) => (x, i)).ToDictionary(x => x.i, x => x.x);
        _usedCitations = new List<int>();
    }

    /// <summary>
    /// Rewrites "[docN]" to the order of first use so the saved text agrees with the renumbered
    /// citation list. Markers that cannot be parsed stay as they are.
    /// </summary>
    private void OnChatMessageFinishedReceived(object sender, ChatResponseV2 e)
    {
        string content = e.Message;
        if (content is not null)
        {
            // Rendering during streaming already filled _usedCitations, so the same first-use
            // numbers come out here. Markers the renderer never reached are appended after them.
            content = Regex.Replace(content, @"\[doc(?<number>\d+)\]", m =>
            {
                int index = int.TryParse(m.Groups["number"].Value, out int number)
                    ? GetOrAddUsedCitation(number) - 1
                    : -1;
                return index >= 0 ? $"[doc{index + 1}]" : m.Value;
            });
        }

        ChatMessage chatMessage = new()
        {
            Content = content,
            Role = ChatRole.Assistant
        };
        // For example, _usedCitations [3, 1] pairs as (3, 0) and (1, 1). With keys 2 and 0
        // present, the result is {0: _citations[2], 1: _citations[0]}, which matches "[doc1]" and
        // "[doc2]" in the saved text. A used number without a citation is left out, and the other
        // keys do not shift.
        Dictionary<int, ChatElementRef>
            citations = _usedCitations.Select((k, i) => (k, i)).Where(x => _citations.ContainsKey(x.k - 1))
                .ToDictionary(x => x.i, x => _citations[x.k - 1]);
        ChatMessages.Add(new AiChatMessage(chatMessage, citations, e.Intents));
        // The save is not awaited. The whole list, including the preceding user message, is
        // written under the user's id, and clearing CurrentMessageContent removes the streaming
        // bubble.
        _ = LocalStorageUtils.SetAiChatMessagesAsync(LocalStorageService, GlobalState.Value.UserInfo.Id, ChatMessages);
        CurrentMessageContent = null;
        StateHasChanged();
    }

    private void OnChatMessagePartReceived(object sender, string e)
    {
        // Appending to null yields just the part.
        CurrentMessageContent += e;
        StateHasChanged();
    }

    private void OnChatMessageStartReceived(object sender, EventArgs e)
    {
        // Setting the content to empty means nothing is drawn until a non-whitespace part arrives.
        _citations = new Dictionary<int, ChatElementRef>();
        _usedCitations = new List<int>();
        CurrentMessageContent = string.Empty;
    }

    /// <summary>
    /// A closed connection is restarted straight away.
    /// </summary>
    private async void OnConnectionClosed(object sender, EventArgs e)
    {
        Logger.LogInformation("Chat connection closed. Reconnecting...");
        await ChatClient.StartAsync();
    }

    private async void OnConnectionReconnected(object sender, EventArgs e)
    {
        Logger.LogInformation("Chat connection is reconnected.");
        await Task.CompletedTask;
    }

    private async void OnConnectionReconnecting(object sender, EventArgs e)
    {
        Logger.LogInformation("Chat connection is automatically reconnecting...");
        await Task.CompletedTask;
    }

    /// <summary>
    /// Without a current company id, or with a tenant id that does not parse as a Guid, the message
    /// is dropped before it is shown or sent. Otherwise the full history goes out in the request.
    /// The send is not awaited, and the reply comes back through the client's events.
    /// </summary>
    private void OnNewMessage(string message)
    {
        string companyId = GlobalState.Value?.CurrentCompany?.Id;

        if (string.IsNullOrWhiteSpace(companyId))
        {
            return;
        }

        if (!Guid.TryParse(GlobalState.Value?.TenantId, out Guid storageId))
        {
            return;
        }

        // Add message to the conversation
        ChatMessage chatMessage = new()
        {
            Content = message,
            Role = ChatRole.User
        };
        ChatMessages.Add(new AiChatMessage(chatMessage, null, null));

        // Send message
        _ = ChatClient.SendChatMessageAsync(new ChatRequestV2
        {
            CompanyId = companyId,
            StorageId = storageId,
            Messages = ChatMessages.ConvertAll(x => x.Message)
        });
    }

    /// <summary>
    /// Suggestions arrive as a plain Action rather than an EventCallback, so no render follows on
    /// its own; the explicit StateHasChanged does it.
    /// </summary>
    private void OnSuggestionClicked(string suggestion)
    {
        OnNewMessage(suggestion);
        StateHasChanged();
    }

    /// <summary>
    /// Clears both the visible history and the stored copy, then resets the input if one has been
    /// captured. Citation state and any streaming answer are left as they are.
    /// </summary>
    private async Task StartNewChat()
    {
        ChatMessages.Clear();
        await LocalStorageUtils.SetAiChatMessagesAsync(LocalStorageService, GlobalState.Value.UserInfo.Id,
            ChatMessages);
        _messageInputComponent?.Reset();
        StateHasChanged();
    }
}
