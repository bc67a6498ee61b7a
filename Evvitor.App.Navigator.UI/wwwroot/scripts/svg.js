// Svg (Shared/Ui/Svg.cs.razor.cs), the editor graphic's drawing: imported as a module, it sets window.SvgClickManager,
// which the component calls to pass clicks on the drawing's links (elements matching the selector) to .NET with the
// link's attribute value, and to stop doing so when the drawing changes or the component goes.
const handlers = new Map();

window.SvgClickManager = {
    registerClickHandlers(id, dotNetHelper, selector, attributeName, eventName, methodName) {
        const container = document.getElementById(id);
        if (!container) return false;
        window.SvgClickManager.unregisterClickHandlers(id);
        const handler = e => {
            const link = e.target.closest(selector);
            if (!link || !container.contains(link)) return;
            e.preventDefault();
            dotNetHelper.invokeMethodAsync(methodName, link.getAttribute(attributeName));
        };
        container.addEventListener(eventName, handler);
        for (const link of container.querySelectorAll(selector)) link.style.cursor = 'pointer';
        handlers.set(id, { container, eventName, handler });
        return true;
    },
    unregisterClickHandlers(id) {
        const entry = handlers.get(id);
        if (!entry) return;
        entry.container.removeEventListener(entry.eventName, entry.handler);
        handlers.delete(id);
    }
};
