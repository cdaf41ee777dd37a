/*
 * Layout that, on start, waits for the cascaded user info and checks two redirect rules in turn,
 * navigating away on the first one that returns a URL; otherwise it loads the global message. The
 * global message is loaded again whenever the sync service raises its refresh event. The handler
 * subscribed during initialization is removed in DisposeAsync, so the two must stay matched.
 * Message JSON comes from the site content client and is parsed into a display item. The item is
 * null when the message is invalid, of an unlisted type or an expired countdown. Authentication
 * state is read each time parameters are set.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;
using MineVik.Api.Models;
using MineVik.Api.Models.SiteContent;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;
using MineVik.Services.Sync;
using MineVik.Web.GaldaNo.Models;
using MineVik.Web.GaldaNo.Services.Redirect;
using MineVik.Web.Shared.Helpers;
using Newtonsoft.Json;

namespace MineVik.Web.GaldaNo.Shared.Layouts;

[Layout(typeof(MineVik.Components.Layouts.BaseAuthLayout))]
public partial class MainLayout : LayoutComponentBase, IAsyncDisposable
{
    [Inject]
    private ISyncService SyncService { get; set; }

    [Inject]
    private ILogger<MainLayout> Logger { get; set; }

    [Inject]
    private ISiteContentClient SiteContentClient { get; set; }

    [Inject]
    private IUserSessionStorage UserSessionStorage { get; set; }

    [Inject]
    private IRedirectService RedirectService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState> authenticationStateTask { get; set; }

    private string authMessage;
    private ClaimsPrincipal _user;
    [CascadingParameter]
    private Task<MyInfoItem> _myInfoItemTask { get; set; }
    private MyInfoItem _myInfoItem { get; set; }
    /// <summary>
    /// Set true only when initialization finishes without redirecting.
    /// </summary>
    private bool _showContent { get; set; }
    private GlobalMessageDisplayItem _globalMessageDisplayItem { get; set; }

    private bool IsUserAuthenticated => _user is not null && _user.Identity.IsAuthenticated;

    protected override async Task OnInitializedAsync()
    {
        // Awaited first because the scheduled-message redirect check below needs this item.
        _myInfoItem = await this._myInfoItemTask;

        // Subscribed before any redirect can return, so the handler is attached even when the page
        // navigates away; DisposeAsync detaches it.
        SyncService.RefreshGlobalMessage += TryLoadGlobalMessageDisplayItem;

        string? redirectUrl = null;

        if (!string.IsNullOrWhiteSpace(redirectUrl))
        {
            this.NavigationManager.NavigateTo(redirectUrl, false, false);
            return;
        }

        redirectUrl = await RedirectService.TryGetRedirectByProgramStatusAsync();
        if (!string.IsNullOrWhiteSpace(redirectUrl))
        {
            // The second argument true forces a full page load instead of in-app navigation,
            // unlike the other redirect.
            this.NavigationManager.NavigateTo(redirectUrl, true, false);
            return;
        }

        redirectUrl = await RedirectService.TryGetRedirectScheduledMessagePortalDisabled(_myInfoItem);
        if (!string.IsNullOrWhiteSpace(redirectUrl))
        {
            this.NavigationManager.NavigateTo(redirectUrl, false, false);
            return;
        }

        await TryLoadGlobalMessageDisplayItemAsync();

        // Every redirect path has already returned, so reaching this line means the content is
        // shown.
        _showContent = string.IsNullOrEmpty(redirectUrl);
    }

    protected override async Task OnParametersSetAsync()
    {
        // Read on every parameter set so IsUserAuthenticated follows changes in the cascaded
        // authentication state.
        _user = (await authenticationStateTask).User;

        if (_user.Identity.IsAuthenticated)
        {
            authMessage = $"{_user.Identity.Name} is authenticated.";
        }
        else
        {
            authMessage = "The user is NOT authenticated.";
        }
    }

    protected async Task TryLoadGlobalMessageDisplayItemAsync()
    {
        var globalMessageJson = await SiteContentClient.GetGlobalMessage();
        // When the client returns null, the previously loaded item is kept rather than cleared.
        if (globalMessageJson != null)
        {
            _globalMessageDisplayItem = TryParseGlobalMessageDisplayItem(globalMessageJson);
        }
    }

    protected void TryLoadGlobalMessageDisplayItem()
    {
        // Runs in the background so the event raiser does not wait; InvokeAsync moves the
        // re-render onto the component's dispatcher because the task may run on another thread.
        _ = Task.Run(async () =>
              {
                  await TryLoadGlobalMessageDisplayItemAsync();
                  await InvokeAsync(StateHasChanged);
              });
    }

    private GlobalMessageDisplayItem TryParseGlobalMessageDisplayItem(string? globalMessageJson)
    {
        try
        {
            var globalMessageApiResponse = JsonConvert.DeserializeObject<ApiResponse<GlobalMessageItem>>(globalMessageJson);

            // Only non-error responses whose type is in the allowed list produce an item; anything
            // else falls through to null.
            if (globalMessageApiResponse != null && !globalMessageApiResponse.IsError && ConstantsLite.GlobalMessageTypes.ValidTypes.Contains(globalMessageApiResponse.Data.Type))
            {

                if (globalMessageApiResponse.Data.Type == "countdown")
                {
                    var countdownMessage = JsonConvert.DeserializeObject<ApiResponse<GlobalMessageItem>>(globalMessageJson);
                    // Expired countdowns are dropped: an expiration one hour before the current
                    // UTC time returns null and clears the stored item.
                    if (countdownMessage.Data.ExpirationDate > DateTime.UtcNow)
                    {
                        return new GlobalMessageDisplayItem(countdownMessage.Data);
                    }
                    return null;
                }
                else
                {
                    return new GlobalMessageDisplayItem(JsonConvert.DeserializeObject<ApiResponse<GlobalMessageItem>>(globalMessageJson).Data);
                }
            }
        }
        catch
        {
            // Any exception during parsing, including malformed JSON, is logged, and the method
            // then returns null.
            Logger.LogError("Failed to parse global message.");
        }
        return null;
    }

    public async ValueTask DisposeAsync()
    {
        // Removes the handler added in OnInitializedAsync so the sync service stops calling into a
        // disposed component.
        SyncService.RefreshGlobalMessage -= TryLoadGlobalMessageDisplayItem;
    }
}
