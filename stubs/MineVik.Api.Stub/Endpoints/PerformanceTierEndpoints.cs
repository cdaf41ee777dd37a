// Performance tiers with the signed-in employee's current tier.
namespace MineVik.Api.Stub;

public static class PerformanceTierEndpoints
{
    public static void MapPerformanceTierEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/performance-tiers", (HttpContext ctx, StubState state) =>
            Api.Ok(new { state.PerformanceTiers, CurrentPerformanceTierIndex = state.TierIndex(StubState.CurrentEmployee(ctx)) }));
}
