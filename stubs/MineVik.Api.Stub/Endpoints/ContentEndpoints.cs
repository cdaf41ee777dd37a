// The team of the signed-in employee's channel (IsMatch: the manager of the employee's hub) and the materials-and-tools FAQs.
namespace MineVik.Api.Stub;

public static class ContentEndpoints
{
    public static void MapContentEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/meet-the-team/field-sales-managers", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok(state.TeamAndFaqs.FieldSalesManagers.Where(m => m.Channel == e.ChannelName).Select(m => new
            {
                IsMatch = m.Hubs.Contains(e.HubName), m.PhotoUrl, m.FirstName, FullName = $"{m.FirstName} {m.LastName}", m.Bio,
                HubAirlines = m.Hubs, HubStates = m.States, m.EmailAddresses
            }));
        });
        api.MapGet("/common-questions/materials-and-tools", (StubState state) => Api.Ok(state.TeamAndFaqs.CommonQuestions));
    }
}
