/*
 * Answers whether reward indicators should show, using the gift-card and spin-campaign APIs.
 * Refresh requests are relayed to subscribed components through two events. A failed API call
 * counts as nothing waiting.
 */
using MineVik.Services.HttpClients.Abstract;

namespace MineVik.Web.GaldaNo.Services.Support;

/// <summary>
/// Whether the user has rewards waiting: an unclaimed gift card or a spin left.
/// </summary>
public class RewardService(IGiftCardClient giftCardClient, IEventClient eventClient) : IRewardService
{
    public event Action RefreshEligibleForAnyRewards;

    public event Action RefreshUnclaimedGiftCardCount;

    public async Task<bool> GetIsMoreRewardsIndicatorsEnabled()
    {
        // An unredeemed gift card already answers true, so the spin-campaign call is skipped.
        if (await GetIsChooseYourGiftCardIndicatorsEnabled())
        {
            return true;
        }
        var spinResponse = await eventClient.GetSpinCampaignStatus();
        return !spinResponse.IsError && spinResponse.Data.Any(x => x.Status == "CanSpin");
    }

    public async Task<bool> GetIsChooseYourGiftCardIndicatorsEnabled()
    {
        var giftCardsResponse = await giftCardClient.GetGiftCards();
        // A card counts as unclaimed while RedeemedOn is null.
        return !giftCardsResponse.IsError && giftCardsResponse.Data.Any(x => !x.RedeemedOn.HasValue);
    }

    public Task TriggerRefreshEligibleForAnyRewards()
    {
        // Subscribers run synchronously here; with none subscribed, nothing happens.
        RefreshEligibleForAnyRewards?.Invoke();
        return Task.CompletedTask;
    }

    public Task TriggerRefreshUnclaimedGiftCardCount()
    {
        RefreshUnclaimedGiftCardCount?.Invoke();
        return Task.CompletedTask;
    }
}
