// Stand-in for Ljbc1994.Blazor.IntersectionObserver: one change the browser's observer reports.
namespace Ljbc1994.Blazor.IntersectionObserver.API;

/// <summary>A change of an observed element: whether it now intersects the (margin-adjusted) viewport.</summary>
public sealed class IntersectionObserverEntry
{
    public bool IsIntersecting { get; set; }
}
