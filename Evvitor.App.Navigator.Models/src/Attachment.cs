/*
 * Attachment metadata: MIME type, title, URL, name and an aggregation flag, plus a lookup from
 * MIME type to an icon class name.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models;

public record Attachment
{
    public string GetTypeIcon()
    {
        // Matching is exact and case-sensitive; a null or unlisted type, such as "image/png",
        // falls through to "fa-file".
        return MimeType switch
        {
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document" => "fa-file-word",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.template" => "fa-file-word",
            "application/rtf" => "fa-file-word",
            "application/pdf" => "fa-file-pdf",
            _ => "fa-file"
        };
    }

    public string MimeType { get; set; }
    public string Property { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }

    public string Name { get; init; }
    public bool IsAggregated { get; set; }
}
