/*
 * Reads the station-to-station leaderboard with a GET through the inherited GetAsync, adding
 * nothing else to the shared base.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Leaderboard;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class LeaderboardClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ILeaderboardClient
{
    public Task<ApiResponse<LeaderboardStationToStation>> GetStationToStationLeaderboard() => GetAsync<LeaderboardStationToStation>("api/leaderboard/station-to-station");
}
