// Stand-in for Ljbc1994.Blazor.IntersectionObserver: observes one element with the browser's
// IntersectionObserver and reports each change to .NET; the returned observer is disconnected by .NET.
export function observe(element, options, callback) {
    const init = {};
    if (options.threshold) init.threshold = options.threshold;
    if (options.rootMargin) init.rootMargin = options.rootMargin;
    const observer = new IntersectionObserver(entries => {
        for (const entry of entries) {
            callback.invokeMethodAsync('OnIntersectionChanged', { isIntersecting: entry.isIntersecting });
        }
    }, init);
    observer.observe(element);
    return observer;
}
