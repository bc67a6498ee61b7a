/*
 * Singly linked chain of sources, each with an optional URL and icon class, extended at its tail
 * through SetNext.
 */
#nullable enable
namespace Evvitor.App.Navigator.Models;

public class Source
{
    public Source(string? sourceUrl = null, string? iconClass = null)
    {
        SourceUrl = sourceUrl;
        IconClass = iconClass;
    }
    public string? IconClass { get; set; }
    public Source? Next { get; set; }
    public string? SourceUrl { get; set; }

    public Source SetNext(Source nextSource)
    {
        var current = this;
        while(current.Next is not null)
        {
            current = current.Next;
        }
        // A tail with the same non-blank URL or icon class blocks the append, and the tail, not
        // the head, is returned.
        if ((!string.IsNullOrWhiteSpace(current.SourceUrl) && current.SourceUrl == nextSource.SourceUrl) ||
            (!string.IsNullOrWhiteSpace(current.IconClass) && current.IconClass == nextSource.IconClass))
        {
            return current;
        }
        
        current.Next = nextSource;
        // After a real append the head comes back, so calls can be chained.
        return this;
    }
}
