using System.Text.Json.Serialization;

namespace Evvitor.Service.OpenAI.Shared.Model.Chat;

/// <summary>
/// Who wrote a message of a conversation; written as its name in JSON.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<ChatRole>))]
public enum ChatRole
{
    User,
    Assistant
}
