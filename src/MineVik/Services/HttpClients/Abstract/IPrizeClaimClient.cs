/*
 * Looks up a prize entry by its claim key.
 */
using MineVik.Api.Models;
using MineVik.Data.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IPrizeClaimClient
{
    Task<ApiResponse<PrizeEntryItem>> GetPrizeEntryAsync(string claimKey);
}
