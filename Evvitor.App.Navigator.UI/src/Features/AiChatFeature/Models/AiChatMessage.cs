/*
 * Pairs one chat message with optional integer-keyed citations and intent strings.
 */
using System.Collections.Generic;
using Evvitor.Service.OpenAI.Shared.Model.Chat;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Models;

/// <summary>
/// Omitted Citations and Intents default to null rather than empty collections, so readers must
/// null-check them.
/// </summary>
public record AiChatMessage(ChatMessage Message,
                            Dictionary<int, ChatElementRef> Citations = default,
                            IReadOnlyCollection<string> Intents = default)
{
}
