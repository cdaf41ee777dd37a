/*
 * Fetches the station-to-station leaderboard.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Leaderboard;

namespace MineVik.Services.HttpClients.Abstract;

public interface ILeaderboardClient
{
    Task<ApiResponse<LeaderboardStationToStation>> GetStationToStationLeaderboard();
}
