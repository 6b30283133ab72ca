// The automation API the WebDriver plug-in injects into a page (window.RxWdAutoApi): the DOM as JSON
// for the plug-in's documents and the element actions it calls by data-rxid.
(function () {
    if (window.RxWdAutoApi) return;
    var nextId = 1, changed = true, fetched = {};

    function rxid(el) {
        var id = el.getAttribute('data-rxid');
        if (!id) { id = 'rx' + (nextId++); el.setAttribute('data-rxid', id); }
        return id;
    }
    function byId(id) { return document.querySelector("*[data-rxid='" + id + "']"); }
    function rect(r) { return [r.left, r.top, r.width, r.height].join(';'); }
    function fire(id, type) {
        var el = byId(id);
        if (el) el.dispatchEvent(new MouseEvent(type, { bubbles: true, cancelable: true, view: window }));
    }
    function entry(el, pid) {
        var attr = [];
        for (var i = 0; i < el.attributes.length; i++) {
            var a = el.attributes[i];
            if (a.name !== 'data-rxid') attr.push(a.name, a.value);
        }
        var r = el.getBoundingClientRect();
        return {
            rxid: rxid(el), pid: pid, tag: el.tagName.toLowerCase(), attr: attr, rect: rect(r),
            visible: r.width > 0 && r.height > 0, value: el.value, focus: document.activeElement === el,
            enabled: !el.disabled
        };
    }

    new MutationObserver(function () { changed = true; })
        .observe(document, { subtree: true, childList: true, attributes: true, characterData: true });

    window.RxWdAutoApi = {
        getJsonEncodedDOM: function (clientId, force) {
            if (!force && !changed && fetched[clientId]) return 'VALID+';
            var view = rect({ left: 0, top: 0, width: window.innerWidth, height: window.innerHeight });
            var diff = [{ rxid: 'rxdoc', pid: '', tag: '#document', rect: view }];
            (function walk(el, pid) {
                diff.push(entry(el, pid));
                for (var c = el.firstElementChild; c; c = c.nextElementSibling) walk(c, rxid(el));
            })(document.documentElement, 'rxdoc');
            var global = {
                url: location.href, title: document.title, state: document.readyState, readyState: document.readyState,
                id: document.documentElement.id, sx: window.scrollX, sy: window.scrollY,
                wndSize: view,
                devicePixelRatio: window.devicePixelRatio, mobileBrowser: /Mobi|Android/i.test(navigator.userAgent)
            };
            changed = false;
            fetched[clientId] = true;
            return 'NEW+' + JSON.stringify({ global: global, diff: diff });
        },
        markDomAsChanged: function () { changed = true; },
        performClick: function (id) { var el = byId(id); if (el) el.click(); },
        highlightElement: function (id, ms) {
            var el = byId(id); if (!el) return;
            var old = el.style.outline;
            el.style.outline = '2px solid red';
            setTimeout(function () { el.style.outline = old; }, Number(ms));
        },
        getStyle: function (id, name) { var el = byId(id); return el ? getComputedStyle(el).getPropertyValue(name) : null; },
        setStyle: function (id, name, value) { var el = byId(id); if (el) el.style.setProperty(name, value); },
        ensureVisible: function (id) { var el = byId(id); if (el) el.scrollIntoView({ block: 'nearest' }); },
        getOuterHtml: function (id) { var el = byId(id); return el ? el.outerHTML : null; },
        getInnerHtml: function (id) { var el = byId(id); return el ? el.innerHTML : null; },
        focus: function (id) { var el = byId(id); if (el) el.focus(); },
        simulateMoveTo: function (id) { fire(id, 'mouseover'); fire(id, 'mousemove'); },
        simulateMouseDown: function (id) { fire(id, 'mousedown'); },
        simulateMouseUp: function (id) { fire(id, 'mouseup'); },
        setAttribute: function (id, name, value) { var el = byId(id); if (el) el.setAttribute(name, value); }
    };
})();
