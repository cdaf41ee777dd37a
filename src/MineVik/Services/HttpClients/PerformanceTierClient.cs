/*
 * Reads the performance tier group with a single GET through the base client and returns the full
 * ApiResponse rather than unwrapping Data.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.PerformanceTier;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class PerformanceTierClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IPerformanceTierClient
{
    public Task<ApiResponse<PerformanceTierGroupItem>> GetPerformanceTierGroup() => GetAsync<PerformanceTierGroupItem>("api/performance-tiers");
}
