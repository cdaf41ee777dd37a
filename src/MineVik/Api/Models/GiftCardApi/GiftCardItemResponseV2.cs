/*
 * One gift card from the API: amount, campaign, type, vendor choices, claim link, card number,
 * optional PIN and dates.
 */
namespace MineVik.Api.Models.GiftCardApi;

public class GiftCardItemResponseV2
{
    public Guid Id { get; set; }

    public decimal CardAmount { get; set; }

    public string CampaignDisplayName { get; set; }

    public string CardType { get; set; }

    public List<VendorOption> VendorOptions { get; set; } = [];

    public string VendorDisplayBackgroundColor { get; set; }

    public string ClaimUrl { get; set; }

    public string CardNumber { get; set; }

    public string? CardPin { get; set; }

    /// <summary>
    /// RewardService counts a card with no RedeemedOn as unclaimed.
    /// </summary>
    public DateTime? RedeemedOn { get; set; }

    public DateTime? RedeemByDate { get; set; }
}

public class VendorOption
{
    public int VendorId { get; set; }

    public string VendorName { get; set; }

    public string VendorImage { get; set; }
}
