// This year's approved applications and earnings of the signed-in employee.
namespace MineVik.Api.Stub;

public static class MapEndpoints
{
    public static void MapMapEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/map/current-summary", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok(new { CurrentTotalApplicationsApproved = StubState.ApprovedThisYear(e).Count, CurrentTotalEarnings = state.Earnings(e) });
        });
}
