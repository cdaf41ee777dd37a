/*
 * Looks up a prize claim key by campaign key name and returns the response's Data directly. The
 * name is escaped so characters such as / or ? stay inside one path segment.
 */
using MineVik.Data.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class PrizeClaimUserClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IPrizeClaimUserClient
{
    public async Task<PrizeClaimKeyItem?> GetUserPrizeClaimKey(string campaignKeyName) =>
        (await GetAsync<PrizeClaimKeyItem>($"api/prize-claim-keys/{Uri.EscapeDataString(campaignKeyName)}")).Data;
}
