// Stand-in for the outside web portal's addresses: the qualification training deck (SCORM course) and a field manager's event (virtual roadshow) portal.
namespace MineVik.Api.Stub;

public static class WebPortalEndpoints
{
    public static void MapWebPortalEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/web-portal/scorm-url", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok($"{state.Profile.ScormUrl}?employeeNumber={e.EmployeeNumber}&channel={e.ChannelName}");
        });
        api.MapGet("/web-portal/virtual-roadshow-url", (string? femEmailAddress, string? vrReturnUrl, HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var managers = state.TeamAndFaqs.FieldSalesManagers;
            var manager = string.IsNullOrEmpty(femEmailAddress) ? managers.FirstOrDefault(m => m.Channel == e.ChannelName && m.Hubs.Contains(e.HubName))
                : managers.FirstOrDefault(m => m.EmailAddresses.Contains(femEmailAddress, StringComparer.OrdinalIgnoreCase));
            return manager is null ? Api.Error("No event portal was found for this manager.", 404)
                : Api.Ok($"{manager.EventLink}?email={Uri.EscapeDataString(e.EmailAddress)}&employee={e.EmployeeNumber}"
                    + (string.IsNullOrEmpty(vrReturnUrl) ? "" : "&returnUrl=" + Uri.EscapeDataString(vrReturnUrl)));
        });
    }
}
