/*
 * Layout nested in MainLayout that decides which navigation indicators to show. For the "InFlight"
 * channel it asks the order client whether order-form navigation is enabled. It keeps a rewards
 * indicator flag current by recomputing it whenever the reward service raises either of two
 * refresh events. Once loading ends, JavaScript expandables are set up once under an instance id,
 * and disposal unhooks both event handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Redirect;
using MineVik.Web.GaldaNo.Services.Support;
using MineVik.Web.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Shared.Layouts;

[Layout(typeof(MainLayout))]
public partial class MoreLayout : LayoutComponentBase, IAsyncDisposable
{
    [CascadingParameter]
    private Task<MyInfoItem>? _myInfoItemTask { get; set; }

    [Inject]
    private IRewardService RewardService { get; set; }
    [Inject]

    private ISupportService SupportService { get; set; }
    [Inject]
    private IJSRuntime JsRuntime { get; set; }
    [Inject]
    private IApplicationOrderClient ApplicationOrderClient { get; set; }

    protected string _id { get; set; } = $"{nameof(MoreLayout)}_{Guid.NewGuid()}";

    private bool _isRewardsIndicatorEnabled { get; set; }

    private bool _isApplicationOrderingNavigationEnabled { get; set; }

    private bool _isLoading = true;

    private IEnumerable<SpinCampaignStatus> _spinCriteria { get; set; } = new HashSet<SpinCampaignStatus>();

    protected bool _hasInitializedContent { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var myInfo = (await _myInfoItemTask);
        // If myInfo is null, the comparison is false and the form status is never requested.
        var isInflight = myInfo?.ChannelName == "InFlight";

        if (isInflight)
        {
            var applicationFormStatusResponse = await ApplicationOrderClient.GetFormStatus();
            // On a null or error response, the navigation flag keeps its default of false.
            if (applicationFormStatusResponse is not null && !applicationFormStatusResponse.IsError)
            {
                _isApplicationOrderingNavigationEnabled = applicationFormStatusResponse.Data.IsOrderFormNavigationEnabled;
            }
        }

        // Both events share one handler, so either raise re-runs the same indicator check.
        RewardService.RefreshEligibleForAnyRewards += RefreshMoreRewardsIndicators;
        RewardService.RefreshUnclaimedGiftCardCount += RefreshMoreRewardsIndicators;

        // Runs the check once now, so the indicator gets a value without waiting for an event.
        RefreshMoreRewardsIndicators();

        _isLoading = false;
    }

    private void RefreshMoreRewardsIndicators()
    {
        // Not awaited, so initialization continues at once. InvokeAsync brings StateHasChanged
        // back onto the renderer's context because this continuation may run on a pool thread.
        _ = Task.Run(async () =>
            {
                _isRewardsIndicatorEnabled = await RewardService.GetIsMoreRewardsIndicatorsEnabled();
                await InvokeAsync(StateHasChanged);
            }
        );
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Gated on the loading flag rather than firstRender, so setup waits for the first render
        // after OnInitializedAsync completes and then runs only once.
        if (!_hasInitializedContent && !_isLoading)
        {
            await JsRuntime.InvokeVoidAsync("initializeExpandables", _id);
            _hasInitializedContent = true;
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Detaching the handlers stops the reward service from calling into this layout after
        // disposal.
        RewardService.RefreshEligibleForAnyRewards -= RefreshMoreRewardsIndicators;
        RewardService.RefreshUnclaimedGiftCardCount -= RefreshMoreRewardsIndicators;
    }
}
