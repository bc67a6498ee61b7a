namespace Evvitor.Service.OpenAI.Shared.Model.Chat;

/// <summary>
/// A question to the chat service: the whole conversation so far, its last message being the new
/// one, answered from the content of one company's storage.
/// </summary>
public sealed class ChatRequestV2
{
    public string CompanyId { get; set; }

    public IReadOnlyList<ChatMessage> Messages { get; set; }

    public Guid StorageId { get; set; }
}
