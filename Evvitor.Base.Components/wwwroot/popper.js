// Plain positioning for tooltips and dropdown panels (no Popper.js).

// Places the popper at the placement ("Bottom", "BottomStart", "Left", ...) of the reference, moved
// by offset [along the side, away from it] in pixels and kept inside the viewport. strategy "Fixed"
// positions against the viewport, "Absolute" against the popper's offset parent; matchWidth gives
// the popper the reference's width.
export function place(reference, popper, placement, offset, strategy, matchWidth) {
    if (!reference || !popper) return;
    const r = reference.getBoundingClientRect();
    popper.style.position = strategy === 'Absolute' ? 'absolute' : 'fixed';
    popper.style.top = '0px';
    popper.style.left = '0px';
    if (matchWidth) popper.style.width = `${r.width}px`;
    const p = popper.getBoundingClientRect();
    const side = placement.replace(/(Start|End)$/, '');
    const align = placement.endsWith('Start') ? 'start' : placement.endsWith('End') ? 'end' : 'center';
    const [skid, distance] = offset;
    let top, left;
    if (side === 'Top' || side === 'Bottom') {
        top = side === 'Top' ? r.top - p.height - distance : r.bottom + distance;
        left = (align === 'start' ? r.left : align === 'end' ? r.right - p.width : r.left + (r.width - p.width) / 2) + skid;
    } else {
        left = side === 'Left' ? r.left - p.width - distance : r.right + distance;
        top = (align === 'start' ? r.top : align === 'end' ? r.bottom - p.height : r.top + (r.height - p.height) / 2) + skid;
    }
    left = Math.max(0, Math.min(left, window.innerWidth - p.width));
    top = Math.max(0, Math.min(top, window.innerHeight - p.height));
    // p was measured at 0/0, so its position is the origin of the popper's coordinate system.
    popper.style.top = `${top - p.top}px`;
    popper.style.left = `${left - p.left}px`;
}

// Whether the element's content is cut off; its children are checked too (e.g. a truncated span).
export function isTruncated(element) {
    if (!element) return false;
    const cut = e => e.scrollWidth > e.clientWidth || e.scrollHeight > e.clientHeight;
    return cut(element) || Array.from(element.querySelectorAll('*')).some(cut);
}
