/*
 * Stations with their approved application counts for one cup category; the rankings list starts
 * empty.
 */
namespace MineVik.Api.Models.Leaderboard;

public class LeaderboardStationToStation
{
    public string CupCategory { get; set; }

    public List<StationRankingItem> Rankings { get; set; } = [];
}

public class StationRankingItem
{
    public string DisplayHubId { get; set; }

    public int ApprovedApplications { get; set; }
}
