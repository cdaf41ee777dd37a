/*
 * Gets the user's prize claim key for a campaign, or null.
 */
using MineVik.Data.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IPrizeClaimUserClient
{
    Task<PrizeClaimKeyItem?> GetUserPrizeClaimKey(string campaignKeyName);
}
