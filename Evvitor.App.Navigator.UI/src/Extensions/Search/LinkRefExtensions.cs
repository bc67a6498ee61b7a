/*
 * Maps a link's MIME type to an icon class by exact string match: Word documents, Word templates
 * and RTF get the Word icon, PDF gets the PDF icon, and anything else, including a null link, gets
 * the generic file icon.
 */
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Extensions.Search;

public static class LinkRefExtensions
{
    public static string GetTypeIcon(this LinkRef link)
    {
        return link?.MimeType switch
        {
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document" => "fa-file-word",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.template" => "fa-file-word",
            "application/rtf" => "fa-file-word",
            "application/pdf" => "fa-file-pdf",
            _ => "fa-file"
        };
    }
}
