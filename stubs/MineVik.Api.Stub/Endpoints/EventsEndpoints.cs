// The signed-in employee's reward spin campaign statuses.
namespace MineVik.Api.Stub;

public static class EventsEndpoints
{
    public static void MapEventsEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/events/spin-campaign-status", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
                return Api.Ok(state.SpinCampaignStatuses.Where(s => s.EmployeeNumber == number).Select(s => new { s.CampaignTypeKeyName, s.Status }).ToList());
        });
}
