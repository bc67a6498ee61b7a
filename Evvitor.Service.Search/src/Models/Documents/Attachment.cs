/*
 * Immutable value record holding an attachment's title, MIME type and URL.
 */
namespace Evvitor.Service.Search.Models.Documents;

public record Attachment(string Title, string MimeType, string Url);
