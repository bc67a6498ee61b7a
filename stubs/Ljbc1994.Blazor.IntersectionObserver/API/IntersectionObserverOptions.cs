// Stand-in for Ljbc1994.Blazor.IntersectionObserver: the options given to the browser's observer.
namespace Ljbc1994.Blazor.IntersectionObserver.API;

/// <summary>
/// The browser IntersectionObserver's options: the visibility ratios that trigger a report and the
/// margin that grows or shrinks the viewport (CSS margin syntax, e.g. "-50%").
/// </summary>
public sealed class IntersectionObserverOptions
{
    public List<double> Threshold { get; set; }

    public string RootMargin { get; set; }
}
