using MineVik.Api.Models;
using MineVik.Data.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

/// <summary>
/// Prize entries reached by their claim key, with no sign-in; fetching a claimable entry claims it.
/// </summary>
public class PrizeClaimClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IPrizeClaimClient
{
    public Task<ApiResponse<PrizeEntryItem>> GetPrizeEntryAsync(string claimKey) => GetAsync<PrizeEntryItem>($"api/prize-claim/{Uri.EscapeDataString(claimKey)}");
}
