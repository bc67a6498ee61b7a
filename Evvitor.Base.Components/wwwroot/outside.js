// Reports clicks outside an element to .NET (OutsideHandleContainer.InvokeClickOutside).
const handlers = new WeakMap();

export function addEvent(element, dotNetRef) {
    // A container removed while this module loaded comes as null: there is nothing to watch.
    if (!element) {
        return;
    }
    const handler = e => {
        if (element.isConnected && !element.contains(e.target)) {
            dotNetRef.invokeMethodAsync('InvokeClickOutside');
        }
    };
    handlers.set(element, handler);
    document.addEventListener('click', handler, true);
}

export function removeEvent(element) {
    const handler = handlers.get(element);
    if (handler) {
        document.removeEventListener('click', handler, true);
        handlers.delete(element);
    }
}
