/*
 * Fetches a performance tier group from the API.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.PerformanceTier;

namespace MineVik.Services.HttpClients.Abstract;

public interface IPerformanceTierClient
{
    Task<ApiResponse<PerformanceTierGroupItem>> GetPerformanceTierGroup();
}
