// Stand-in for the canvas app, the graphic renderer the Navigator loads as a module from the configuration's
// CanvasAppUrl (the backend stand-in serves this folder under /canvas-app/). It draws the layout it is handed as
// SVG: lanes, shapes with their names, the flow's connections, live KPI values at their shapes and counterpart links;
// a click on a shape or link is reported to the Navigator's CanvasComponent through window.dotnetReference
// (OpenDetailModalWithFullVersions, NavigateToPredecessorOrSuccessor). The Navigator calls
// initializeCanvasApp(id, scrollingEnabled, lcid), disposeCanvasApp() and, through performBatchOperations,
// window.canvasApp's loadJson, disableEntities, select, loadKpiJson, removeKpis and loadCounterparts.
const SVG = 'http://www.w3.org/2000/svg';
const EVENT_TYPES = ['evStart', 'evEnd', 'evIntermediate'];
const state = { container: null, scrolling: true, graphic: null, kpis: [], counterparts: {}, disabled: [], selected: null };

const same = (a, b) => !!a && !!b && String(a).toLowerCase() === String(b).toLowerCase();

function node(name, attributes, parent, text) {
    const element = document.createElementNS(SVG, name);
    for (const [key, value] of Object.entries(attributes)) element.setAttribute(key, value);
    if (text !== undefined) element.textContent = text;
    parent?.appendChild(element);
    return element;
}

// Splits a name into lines of about `width` characters.
function lines(text, width) {
    const result = [];
    for (const word of String(text ?? '').split(/\s+/)) {
        const last = result[result.length - 1];
        if (last !== undefined && (last + ' ' + word).length <= width) result[result.length - 1] = last + ' ' + word;
        else result.push(word);
    }
    return result;
}

function call(method, ...args) {
    window.dotnetReference?.invokeMethodAsync(method, ...args).catch(error => console.error('canvas app:', error));
}

function shapeOf(id) {
    return state.graphic?.Elements?.find(e => same(e.ShapeId, id) || same(e.ContainerId, id) || same(e.VersionId, id));
}

function render() {
    const container = state.container;
    if (!container) return;
    container.replaceChildren();
    const graphic = state.graphic;
    if (!graphic) return;

    container.style.overflow = state.scrolling ? 'auto' : 'hidden';
    const svg = node('svg', { viewBox: `0 0 ${graphic.Width} ${graphic.Height}`, 'font-family': 'sans-serif', 'font-size': '13', 'data-layout': graphic.Key ?? '' }, container);
    if (state.scrolling) { svg.setAttribute('width', graphic.Width); svg.setAttribute('height', graphic.Height); }
    else { svg.setAttribute('width', '100%'); svg.style.maxHeight = '70vh'; }
    const defs = node('defs', {}, svg);
    node('path', { d: 'M0,0 L10,5 L0,10 z', fill: '#555' }, node('marker', { id: 'canvas-arrow', markerWidth: 10, markerHeight: 10, refX: 9, refY: 5, orient: 'auto' }, defs));

    for (const lane of graphic.Lanes ?? []) {
        const g = node('g', { class: 'canvas-lane' }, svg);
        node('rect', { x: lane.X, y: lane.Y, width: lane.Width, height: lane.Height, fill: '#f5f5f4', stroke: '#d6d3d1' }, g);
        node('text', { x: lane.X + 10, y: lane.Y + 22, 'font-weight': 'bold', fill: '#57534e' }, g, lane.Name);
    }

    for (const connection of graphic.Connections ?? []) {
        const from = shapeOf(connection.From), to = shapeOf(connection.To);
        if (!from || !to) continue;
        const vertical = Math.abs(to.Y - from.Y) > Math.abs(to.X - from.X);
        const [x1, y1, x2, y2] = vertical
            ? [from.X + from.Width / 2, from.Y + from.Height, to.X + to.Width / 2, to.Y]
            : [from.X + from.Width, from.Y + from.Height / 2, to.X, to.Y + to.Height / 2];
        node('path', { d: `M${x1},${y1} C${vertical ? `${x1},${(y1 + y2) / 2} ${x2},${(y1 + y2) / 2}` : `${(x1 + x2) / 2},${y1} ${(x1 + x2) / 2},${y2}`} ${x2},${y2}`,
            fill: 'none', stroke: '#555', 'stroke-width': 1.5, 'marker-end': 'url(#canvas-arrow)' }, svg);
    }

    for (const element of graphic.Elements ?? []) {
        const disabled = state.disabled.some(id => same(id, element.ShapeId));
        const selected = !!state.selected && (same(state.selected, element.ShapeId) || same(state.selected, element.ContainerId) || same(state.selected, element.VersionId));
        const g = node('g', { class: 'canvas-shape', 'data-shape-id': element.ShapeId, 'data-container-id': element.ContainerId,
            'data-version-id': element.VersionId ?? '', 'data-selected': selected, opacity: disabled ? 0.4 : 1, cursor: disabled ? 'default' : 'pointer' }, svg);
        const event = EVENT_TYPES.includes(element.Properties?.Type);
        const stroke = selected ? '#2563eb' : '#44403c', strokeWidth = selected ? 3 : (element.Properties?.Type === 'evEnd' ? 4 : 1.5);
        if (event) node('circle', { cx: element.X + element.Width / 2, cy: element.Y + element.Height / 2, r: element.Width / 2, fill: '#fff', stroke, 'stroke-width': strokeWidth }, g);
        else node('rect', { x: element.X, y: element.Y, width: element.Width, height: element.Height, rx: 8, fill: '#fff7d6', stroke, 'stroke-width': strokeWidth }, g);
        const nameLines = lines(element.Name, event ? 22 : 20);
        const top = event ? element.Y + element.Height + 16 : element.Y + element.Height / 2 - (nameLines.length - 1) * 8 + 4;
        const text = node('text', { x: element.X + element.Width / 2, y: top, 'text-anchor': 'middle', class: 'canvas-shape-name' }, g);
        nameLines.forEach((line, i) => node('tspan', { x: element.X + element.Width / 2, dy: i === 0 ? 0 : 16 }, text, line));
        node('title', {}, g, element.Properties?.TypeName ? `${element.Properties.TypeName}: ${element.Name}` : element.Name);
        if (!disabled) g.addEventListener('click', () => call('OpenDetailModalWithFullVersions', element.VersionId ?? '', element.ContainerId ?? ''));

        const kpi = state.kpis.find(k => same(k.id, element.ContainerId));
        if (kpi) {
            const label = `${kpi.displayName ?? ''}: ${kpi.value ?? '–'}${kpi.unit ? ' ' + kpi.unit : ''}`;
            const width = Math.max(element.Width, label.length * 7 + 12), x = element.X + element.Width / 2 - width / 2, y = element.Y - 30;
            const badge = node('g', { class: 'canvas-kpi', 'data-kpi-id': kpi.id }, svg);
            node('rect', { x, y, width, height: 22, rx: 11, fill: (kpi.warnings ?? []).length ? '#dc2626' : '#059669' }, badge);
            node('text', { x: x + width / 2, y: y + 15, 'text-anchor': 'middle', fill: '#fff', 'font-size': 12 }, badge, label);
        }

        (state.counterparts[element.ContainerId] ?? state.counterparts[String(element.ContainerId).toLowerCase()] ?? []).forEach((link, i) => {
            const incoming = link.location === 0 || link.location === 'In';
            const x = incoming ? element.X - 125 : element.X + element.Width + 10, y = element.Y + element.Height + 8 + i * 24;
            const chip = node('g', { class: 'canvas-counterpart', cursor: 'pointer' }, svg);
            node('rect', { x, y, width: 115, height: 20, rx: 10, fill: '#e0e7ff', stroke: '#6366f1' }, chip);
            node('text', { x: x + 57, y: y + 14, 'text-anchor': 'middle', 'font-size': 11, fill: '#3730a3' }, chip, `${incoming ? '← ' : ''}${link.label}${incoming ? '' : ' →'}`);
            node('title', {}, chip, `${link.group}: ${link.label}`);
            chip.addEventListener('click', () => call('NavigateToPredecessorOrSuccessor', link.id, link.type));
        });
    }

    if (state.selected && state.scrolling) {
        const element = shapeOf(state.selected);
        element && container.scrollTo?.({ left: Math.max(0, element.X - 100), top: Math.max(0, element.Y - 100) });
    }
}

// Starting again on the same container keeps what it shows (the Navigator then sends only what changed).
window.initializeCanvasApp = (id, scrollingEnabled, lcid) => {
    const container = document.getElementById(id);
    if (container !== state.container) {
        Object.assign(state, { container, graphic: null, kpis: [], counterparts: {}, disabled: [], selected: null });
    }
    state.scrolling = scrollingEnabled;
    state.lcid = lcid;
    render();
};

// Returns whether the app stays initialized: it lets go of its container once that has left the page, but keeps a
// container another graphic has opened since.
window.disposeCanvasApp = () => {
    if (state.container && !state.container.isConnected) {
        state.container = null;
        state.graphic = null;
    }
    return false;
};

window.canvasApp = {
    loadJson(json) { state.graphic = typeof json === 'string' ? JSON.parse(json) : json; render(); },
    disableEntities(ids) { state.disabled = ids ?? []; render(); },
    select(id) { state.selected = id; render(); },
    loadKpiJson(json) { state.kpis = typeof json === 'string' ? JSON.parse(json) : (json ?? []); render(); },
    removeKpis() { state.kpis = []; render(); },
    loadCounterparts(dto) { state.counterparts = dto?.counterparts ?? {}; render(); }
};
