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
