/*
 * Describes a link to a typed, possibly aggregated item and chooses an icon class from its MIME
 * type; ToString prints the record's members.
 */
using System.Text;

namespace Evvitor.App.Navigator.Models;

public record Link
{
    public ConsolidatedType ConsolidatedType { get; init; }
    public string ConsolidatedTypeName { get; init; }
    public bool IsAggregated { get; init; }

    public string? MimeType { get; init; }

    public string? Name { get; init; }
    public string Property { get; init; }
    public string Title { get; init; }
    public string? Type { get; init; }
    public string? TypeName { get; init; }
    public string? Url { get; init; }

    /// <summary>
    /// Word documents, Word templates and RTF give the Word icon, PDF gives the PDF icon, and a
    /// null or any other MIME type gives the generic file icon.
    /// </summary>
    public string GetTypeIcon() {
        switch (this.MimeType) {
            case "application/vnd.openxmlformats-officedocument.wordprocessingml.document" or "application/vnd.openxmlformats-officedocument.wordprocessingml.template" or "application/rtf":
                return "fa-file-word"; 
            case "application/pdf":
                return "fa-file-pdf";
            default:
                return "fa-file";
        }
    }

    public override string ToString() {
        var builder = new StringBuilder();
        builder.Append("Link");
        builder.Append(" { ");
        // PrintMembers returns true only when it wrote members, so the space before the brace is
        // skipped otherwise.
        if (PrintMembers(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }
}
