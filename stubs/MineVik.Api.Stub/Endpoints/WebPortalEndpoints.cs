// Addresses of the outside web portal's pages: the qualification training deck (SCORM course).
namespace MineVik.Api.Stub;

public static class WebPortalEndpoints
{
    public static void MapWebPortalEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/web-portal/scorm-url", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok($"{state.Profile.ScormUrl}?employeeNumber={e.EmployeeNumber}&channel={e.ChannelName}");
        });
}
