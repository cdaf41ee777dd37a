// Stand-in for the MineVik API: roadshow schedule and sign-ups, the SimplyBookMe status, refer-a-friend, station rankings, the mobile app link and site event targets.
namespace MineVik.Api.Stub;

public static class RoadshowsEndpoints
{
    public static void MapRoadshowsEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/roadshows/schedule", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            var r = state.Roadshows;
            lock (state)
                return Api.Ok(r.Events.Select(e => new { e.RoadShowEventId, e.HubId, e.StartDate, e.EndDate, e.Location,
                    IsSignedUp = r.SignUps.Contains(new RoadshowSignUp(number, e.RoadShowEventId)) }).ToList());
        });
        api.MapGet("/roadshows/hubs", (StubState state) => Api.Ok(state.Roadshows.Hubs));
        api.MapPost("/roadshows/{id:guid}/sign-up", (Guid id, HttpContext ctx, StubState state) => SignUp(ctx, state, id, true));
        api.MapDelete("/roadshows/{id:guid}/sign-up", (Guid id, HttpContext ctx, StubState state) => SignUp(ctx, state, id, false));
        api.MapGet("/simplybookme/is-up", (StubState state) => Api.Ok(state.Roadshows.IsSimplyBookMeUp));
        api.MapGet("/refer-a-friend", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
            {
                var mine = state.Roadshows.Referrals.Where(r => r.ReferrerEmployeeNumber == number).OrderByDescending(r => r.ReferredDate).ToList();
                return Api.Ok(new
                {
                    IsBanned = state.Roadshows.BannedReferrers.Contains(number),
                    CurrentReferrals = mine.Where(r => r.IsCurrent).Select(r => ReferralItem(state, r)).ToList(),
                    HistoricalReferrals = mine.Where(r => !r.IsCurrent).Select(r => ReferralItem(state, r)).ToList()
                });
            }
        });
        api.MapPost("/refer-a-friend/referrals", (ReferralRequest body, HttpContext ctx, StubState state) =>
        {
            var number = body.EmployeeNumber?.Trim() ?? "";
            var me = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
            {
                var e = state.FindEmployee(number);
                var error = number.Length == 0 ? "Enter the employee number of the person you are referring."
                    : e is null ? $"Employee number {number} was not found."
                    : number == me || !e.IsEligible ? $"Employee {number} is not eligible to be referred."
                    : IsReferred(state, number) ? $"Employee {number} has already been referred."
                    : null;
                if (error is not null)
                    return Results.Json(new ApiResponse(true, error, new[] { new { IsError = true, DisplayMessage = error } }), statusCode: 400);
                state.Roadshows.Referrals.Add(new FriendReferral(me, number, DateTime.Today, true));
                var message = $"{e!.FirstName} {e.LastName} ({number}) was added to your referrals.";
                return Api.Ok(new[] { new { IsError = false, DisplayMessage = message } }, message);
            }
        });
        api.MapGet("/leaderboard/station-to-station", (StubState state) =>
        {
            var s = state.Roadshows.StationToStation;
            lock (state)
            {
                int Approved(string hub, DateTime from) => state.Employees.Where(e => e.ChannelName == Channel.Ticket && e.HubName == hub)
                    .Sum(e => e.Applications.Count(a => a.Status == ApplicationStatus.Approved && a.Date >= from));
                return Api.Ok(new
                {
                    s.CupCategory,
                    Rankings = s.Stations.OrderByDescending(h => Approved(h, s.StartDate)).ThenByDescending(h => Approved(h, new DateTime(s.StartDate.Year, 1, 1)))
                        .Select(h => new { DisplayHubId = h, ApprovedApplications = Approved(h, s.StartDate) }).ToList()
                });
            }
        });
        api.MapGet("/mobile-app/download-url", (HttpContext ctx, StubState state) =>
            state.Roadshows.MobileAppLinks.TryGetValue(StubState.CurrentEmployee(ctx).ChannelName.ToString(), out var link)
                ? Api.Ok(link) : Api.Error("No mobile app is available for your channel.", 404));
    }

    /// <summary>Public: the target address of a site event key.</summary>
    public static void MapSiteEventEndpoints(this IEndpointRouteBuilder app) =>
        app.MapGet("/site-events/{sekey}/target-url", (string sekey, StubState state) =>
            state.Roadshows.SiteEvents.TryGetValue(sekey, out var url) ? Api.Ok(url) : Api.Error("Unknown site event.", 404));

    private static IResult SignUp(HttpContext ctx, StubState state, Guid id, bool add)
    {
        var signUp = new RoadshowSignUp(StubState.CurrentEmployee(ctx).EmployeeNumber, id);
        lock (state)
        {
            var r = state.Roadshows;
            if (r.Events.All(e => e.RoadShowEventId != id)) return Api.Error("Roadshow event not found.", 404);
            if (r.SignUps.Contains(signUp) == add) return Api.Error(add ? "You are already signed up for this event." : "You are not signed up for this event.");
            if (add) r.SignUps.Add(signUp); else r.SignUps.Remove(signUp);
            return Api.Ok(null);
        }
    }

    private static bool IsReferred(StubState state, string number) => state.Roadshows.Referrals.Any(r => r.IsCurrent && r.EmployeeNumber == number);

    private static object ReferralItem(StubState state, FriendReferral r)
    {
        var e = state.FindEmployee(r.EmployeeNumber);
        int goal = state.Roadshows.ReferralGoal, done = Math.Min(goal, e?.Applications.Count(a => a.Status == ApplicationStatus.Approved && a.Date >= r.ReferredDate) ?? 0);
        var eligible = !r.IsCurrent && e is { IsEligible: true } && !IsReferred(state, r.EmployeeNumber);
        return new
        {
            r.EmployeeNumber,
            EmployeeName = e is null ? "" : $"{e.FirstName} {e.LastName}",
            ProgressContainer = $"<div class=\"progress-bar\" role=\"progressbar\" style=\"width:{done * 100 / goal}%\">{done}/{goal}</div>",
            RemainingText = r.IsCurrent ? (done == goal ? "Goal reached!" : $"{goal - done} more approved application{(goal - done == 1 ? "" : "s")} to go")
                : eligible ? "Refer again" : "Not eligible to refer again",
            IsEligible = eligible
        };
    }
}
