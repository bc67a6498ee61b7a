// Global functions the Navigator calls through IJSRuntime. The libraries' scripts are ES modules
// that their components import themselves (_content/<assembly>/...); they need no tag here.

// JSService.GetBrowserLanguage: the browser's preferred language tag, e.g. "en-US".
window.getBrowserLanguage = () => navigator.languages?.[0] ?? navigator.language;

// JSService.ScrollIntoView and the document table of contents: scrolls to the element with this id.
window.scrollIntoView = id => document.getElementById(id)?.scrollIntoView({ behavior: 'smooth' });

// Subscription group sidebar: brings the selected group's entry into view inside its list.
window.scrollListToSelectedItem = id => document.getElementById(id)?.scrollIntoView({ block: 'nearest' });

// Share modal and the users sheet: copies text to the clipboard.
window.clipboard = { copy: text => navigator.clipboard.writeText(text) };

// CollapsibleText: whether the element's content takes more than n lines.
window.hasMoreThanNLines = (element, n) => {
    const style = getComputedStyle(element);
    const lineHeight = parseFloat(style.lineHeight) || parseFloat(style.fontSize) * 1.2;
    return element.scrollHeight > lineHeight * n + 1;
};

// HasDivContainerComponent: whether the element with this id rendered any child element.
window.hasContent = id => (document.getElementById(id)?.childElementCount ?? 0) > 0;

// The profile part's OutsideHandleContainer: registers before its div is in the DOM, so the div
// is looked up on each click; a click outside it calls InvokeClickOutside. Once the div has been
// seen and is gone again (component removed), the listener is dropped.
window.outsideClickHandler = {
    addEvent(id, dotNetRef) {
        let seen = false;
        const handler = e => {
            const element = document.getElementById(id);
            if (!element) {
                if (seen) document.removeEventListener('click', handler, true);
                return;
            }
            seen = true;
            if (!element.contains(e.target)) dotNetRef.invokeMethodAsync('InvokeClickOutside');
        };
        document.addEventListener('click', handler, true);
    }
};

// CanvasComponent (graphics): the .NET reference the graphic viewer calls back
// ([JSInvokable] NavigateToPredecessorOrSuccessor, OpenDetailModalWithFullVersions,
// OpenRequestModal, OpenSubscriptionModal), and the batch of viewer operations
// ({ method, args }) run in order on the viewer, which its script sets as window.canvasApp.
window.setDotnetReference = ref => { window.dotnetReference = ref; };
window.performBatchOperations = operations => {
    for (const { method, args } of operations) window.canvasApp?.[method]?.(...args);
};

// CanvasComponent: whether the graphic viewer's script (the configuration's CanvasAppUrl, a module the component
// puts in the page head) has run, i.e. set the functions the component calls next (initializeCanvasApp, disposeCanvasApp).
window.areCanvasAppFilesLoaded = () => typeof window.initializeCanvasApp === 'function' && typeof window.disposeCanvasApp === 'function';
