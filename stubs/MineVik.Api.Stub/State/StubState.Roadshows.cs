// Stand-in data for the MineVik API: roadshow hubs, events and sign-ups, the SimplyBookMe status, referrals, station rankings and redirect targets.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public RoadshowsData Roadshows { get; set; } = new();
}

public class RoadshowsData
{
    public List<RoadshowHub> Hubs { get; set; } = [];
    public List<RoadshowEvent> Events { get; set; } = [];
    public List<RoadshowSignUp> SignUps { get; set; } = [];
    public bool IsSimplyBookMeUp { get; set; }
    public int ReferralGoal { get; set; }
    public List<string> BannedReferrers { get; set; } = [];
    public List<FriendReferral> Referrals { get; set; } = [];
    public StationToStationSettings StationToStation { get; set; } = new();
    public Dictionary<string, string> MobileAppLinks { get; set; } = [];
    public Dictionary<string, string> SiteEvents { get; set; } = [];
}

public record RoadshowHub(string Value, string Text);

public record RoadshowEvent(Guid RoadShowEventId, string HubId, DateTime StartDate, DateTime EndDate, string Location);

public record RoadshowSignUp(string EmployeeNumber, Guid RoadShowEventId);

public record FriendReferral(string ReferrerEmployeeNumber, string EmployeeNumber, DateTime ReferredDate, bool IsCurrent);

public record ReferralRequest(string? EmployeeNumber);

public class StationToStationSettings
{
    public string CupCategory { get; set; } = "";
    public DateTime StartDate { get; set; }
    public List<string> Stations { get; set; } = [];
}
