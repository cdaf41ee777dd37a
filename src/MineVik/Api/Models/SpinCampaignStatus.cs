/*
 * Pairs a campaign type key name with its status text.
 */
namespace MineVik.Api.Models;

public class SpinCampaignStatus
{
    public string CampaignTypeKeyName { get; set; }

    public string Status { get; set; }
}
