// Stand-in for Syncfusion.Blazor.RichTextEditor: drives one contenteditable element. Each edit is
// reported to .NET as (html, text length), html null when the text is empty; toolbar commands run
// through document.execCommand on the last selection inside the editor.
export function create(element, dotNet, maxLength) {
    let range = null;
    const length = () => element.textContent.length;
    const report = () => dotNet.invokeMethodAsync('OnContentChanged', length() === 0 ? null : element.innerHTML, length());
    const save = () => {
        const selection = document.getSelection();
        if (selection.rangeCount && element.contains(selection.anchorNode)) range = selection.getRangeAt(0);
    };
    const limit = e => {
        if (maxLength >= 0 && e.inputType.startsWith('insert') && document.getSelection().isCollapsed && length() >= maxLength) {
            e.preventDefault();
        }
    };
    element.addEventListener('input', report);
    element.addEventListener('beforeinput', limit);
    document.addEventListener('selectionchange', save);
    return {
        setHtml(html) {
            element.innerHTML = html ?? '';
            range = null;
            return length();
        },
        exec(command, value) {
            element.focus();
            if (range) {
                const selection = document.getSelection();
                selection.removeAllRanges();
                selection.addRange(range);
            }
            document.execCommand(command, false, value);
        },
        dispose() {
            document.removeEventListener('selectionchange', save);
        }
    };
}
