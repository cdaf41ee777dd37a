/*
 * Declares reward indicator checks and two events that components subscribe to, raised by the
 * trigger methods.
 */
namespace MineVik.Web.GaldaNo.Services.Support;

public interface IRewardService
{
    event Action RefreshEligibleForAnyRewards;

    event Action RefreshUnclaimedGiftCardCount;

    Task<bool> GetIsMoreRewardsIndicatorsEnabled();

    Task<bool> GetIsChooseYourGiftCardIndicatorsEnabled();

    Task TriggerRefreshEligibleForAnyRewards();

    Task TriggerRefreshUnclaimedGiftCardCount();
}
