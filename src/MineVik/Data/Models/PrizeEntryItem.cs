/*
 * A prize entry's redemption state, campaign dates and claim details, with started and expired
 * checks against a given clock.
 */
using MineVik.Services.Clock;

namespace MineVik.Data.Models;

public class PrizeEntryItem
{
    public bool IsRedeemed { get; set; }

    public DateTime CampaignStartDate { get; set; }

    public DateTime CampaignEndDate { get; set; }

    public bool IsGiftCard { get; set; }

    public string PrizeClaimContent { get; set; }

    public string GidgetUrl { get; set; }

    public string NewPromotionName { get; set; }

    public bool IsStarted(IClockService clock) => clock.Now >= CampaignStartDate;

    /// <summary>
    /// Started includes the start instant; expired begins only after the end instant.
    /// </summary>
    public bool IsExpired(IClockService clock) => clock.Now > CampaignEndDate;
}
