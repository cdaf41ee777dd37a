// Functions that the app's components call through IJSRuntime, in their plainest working form.

// Empties a file or text input.
function clearInput(id) {
    const input = document.getElementById(id);
    if (input) input.value = "";
}

// Scrolls the last message log entry inside the container into view.
function scrollToLastReplyInContainer(containerId) {
    const entries = document.querySelectorAll(`#${containerId} .support-ticket-detail-message-log-entry`);
    if (entries.length) entries[entries.length - 1].scrollIntoView();
}

// Content: expandables, back-to-source links, videos, banner rotation.
function initializeExpandables(id) {
    const root = document.getElementById(id);
    if (!root) return;
    root.querySelectorAll('.lnfig-slide-wrapper').forEach(w => { w.style.visibility = 'visible'; w.style.opacity = 1; });
    root.querySelectorAll('.team-body').forEach(b => b.style.display = 'none');
    root.onclick = e => {
        const item = e.target.closest('.accordion-title, .team-btn-toggle') && e.target.closest('.accordion-item, .team-wrapper');
        const body = item && item.querySelector('.accordion-body, .team-body');
        if (body) body.style.display = body.style.display === 'none' ? '' : 'none';
    };
}

function disposeExpandables(id) {
    const root = document.getElementById(id);
    if (root) root.onclick = null;
}

function setSource(id, path) {
    document.getElementById(id)?.querySelectorAll('a').forEach(a => a.addEventListener('click', () => sessionStorage.setItem('contentSource', path)));
}

function setBackToSource(id) {
    document.getElementById(id)?.querySelectorAll('a.back-to-source').forEach(a => a.href = sessionStorage.getItem('contentSource') || '');
}

function loadVideos(dotNetRef, id) {
    document.getElementById(id)?.querySelectorAll('.video[data-video-id]').forEach(v => {
        const button = document.createElement('button');
        button.className = 'btn btn-link video-play';
        button.textContent = 'Play video ' + v.dataset.videoId;
        button.onclick = () => dotNetRef.invokeMethodAsync('TrackVideoPlay', v.dataset.videoId);
        v.replaceChildren(button);
    });
}

function initializeSYWBanner(className) {
    document.querySelectorAll('.' + className + ':not([data-rotating])').forEach(c => {
        const items = c.querySelectorAll('.carousel-item');
        let index = 0;
        c.dataset.rotating = true;
        items.forEach((item, i) => item.style.display = i ? 'none' : '');
        if (items.length > 1) setInterval(() => { items[index].style.display = 'none'; index = (index + 1) % items.length; items[index].style.display = ''; }, 5000);
    });
}

// Interstitial modal: a click on an element with data-modal-action="confirm" or "cancel" calls the modal back.
const modalEventHandlers = {};
function initializeModalEvents(dotNetRef, elementId) {
    const element = document.getElementById(elementId);
    const handler = e => {
        const target = e.target.closest('[data-modal-action]');
        if (!target) return;
        e.preventDefault();
        const name = target.dataset.name || target.id;
        if (target.dataset.modalAction === 'confirm') {
            dotNetRef.invokeMethodAsync('HandleConfirmAsync', name, target.getAttribute('href'));
        } else {
            dotNetRef.invokeMethodAsync('HandleCancelAsync', name);
        }
    };
    element.addEventListener('click', handler);
    modalEventHandlers[elementId] = { element, handler };
}

function disposeModalEvents(elementId) {
    const entry = modalEventHandlers[elementId];
    if (entry) {
        entry.element.removeEventListener('click', entry.handler);
        delete modalEventHandlers[elementId];
    }
}

// Elements matching a selector inside the element with the given id (ids may start with a digit, so no '#id' selector).
function findIn(id, selector) {
    var root = document.getElementById(id);
    return root ? Array.from(root.querySelectorAll(selector)) : [];
}

// intro.js: the [data-intro] elements become hints; the "?" button starts the tour through the [data-step] elements.
function initializeIntroJsHints(id) {
    var hints = findIn(id, '[data-intro]').map(function (el) { return { element: el, hint: el.getAttribute('data-intro') }; });
    introJs.hint(document.getElementById(id)).setOptions({ hints: hints }).render();
}

function startIntroJs(id) {
    introJs.tour(document.getElementById(id)).start();
}

// Historical tables: each .toggle shows or hides the .inner list that follows it (closed at first).
function initializeHistoricalTable(id) {
    findIn(id, '.toggle').forEach(function (toggle) {
        var inner = toggle.nextElementSibling;
        if (!inner || !inner.classList.contains('inner') || toggle.dataset.init) return;
        toggle.dataset.init = '1';
        inner.style.display = 'none';
        toggle.style.cursor = 'pointer';
        toggle.addEventListener('click', function () { inner.style.display = inner.style.display === 'none' ? '' : 'none'; });
    });
}

// Flipper accordions: a .flipper-accordion-toggle opens or closes the .flipper-accordion-body of its accordion.
function initializeFlipperAccordions(id) {
    findIn(id, '.flipper-accordion-toggle').forEach(function (toggle) {
        toggle.addEventListener('click', function () {
            var body = toggle.closest('.flipper-accordion').querySelector('.flipper-accordion-body');
            body.style.display = body.style.display === 'none' ? '' : 'none';
        });
    });
}
