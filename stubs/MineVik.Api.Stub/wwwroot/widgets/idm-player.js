// Stand-in for the outside personalised-video player (IDM) that the portal loads from its IdmPlayerScriptUrl setting.
// idmCreate(prizeClaimKey) brings up the player for the claim key in #idm_player, also when it is called before that element is in the page.
function idmCreate(prizeClaimKey) {
    function show() {
        var player = document.getElementById('idm_player');
        if (!player) return false;
        var p = document.createElement('p');
        p.className = 'idm-player text-center';
        p.textContent = 'Personalised video player (stand-in): playing claim key ' + prizeClaimKey;
        player.replaceChildren(p);
        return true;
    }
    if (show()) return;
    var observer = new MutationObserver(function () { if (show()) observer.disconnect(); });
    observer.observe(document.body, { childList: true, subtree: true });
}
