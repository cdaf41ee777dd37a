// Functions that the app's components call through IJSRuntime, in their plainest working form.

// Stand-in for the outside personalised-video player (IDM): shows which claim key it plays.
function idmCreate(prizeClaimKey) {
    const player = document.getElementById('idm_player');
    const p = document.createElement('p');
    p.className = 'idm-player-stand-in text-center';
    p.textContent = 'Video player stand-in: playing claim key ' + prizeClaimKey;
    player.replaceChildren(p);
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
