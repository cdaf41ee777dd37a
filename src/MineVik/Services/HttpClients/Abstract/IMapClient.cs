/*
 * Fetches the current map summary and the Caldadex map, which may be null.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IMapClient
{
    Task<ApiResponse<MapSummaryItem>> GetCurrentSummary();

    Task<MapItem?> GetCaldadexMap();
}
