// Stand-in for Ljbc1994.Blazor.IntersectionObserver: the context the observed content renders with.
using Microsoft.AspNetCore.Components;

namespace Ljbc1994.Blazor.IntersectionObserver;

/// <summary>The context of <see cref="IntersectionObserve"/>'s content: the reference to the observed element.</summary>
public sealed class IntersectionObserveContext
{
    public ForwardReference Ref { get; } = new();
}

/// <summary>Holds the element reference that the content's @ref captures.</summary>
public sealed class ForwardReference
{
    public ElementReference Current { get; set; }
}
