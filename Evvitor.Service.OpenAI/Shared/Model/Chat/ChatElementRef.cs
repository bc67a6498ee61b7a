namespace Evvitor.Service.OpenAI.Shared.Model.Chat;

/// <summary>
/// An element an answer cites. The ids are GUID strings; an empty VersionId GUID means the
/// container itself is meant rather than one of its versions.
/// </summary>
public sealed class ChatElementRef
{
    public string ContainerId { get; set; }

    public string Name { get; set; }

    public string VersionId { get; set; }
}
