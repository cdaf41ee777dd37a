// The signed-in employee's info and program status.
namespace MineVik.Api.Stub;

public static class SiteUserEndpoints
{
    public static void MapSiteUserEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/site-user/my-info", (HttpContext ctx) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok(new { e.EmployeeNumber, e.FirstName, e.LastName, e.HubName, e.AirlineName, e.IsMainline, e.ChannelName, e.EmailAddress,
                e.PhoneNumber, e.SMS, e.SubmitButtonColor, e.SubmitButtonTextColor, e.SubmitButtonText, e.ScheduledMessageItem });
        });
        api.MapGet("/site-user/program-status", (HttpContext ctx) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok(new { e.IsRegistered, e.IsEligible, e.IsOnLeave,
                DetailedQualificationStatus = new { Status = e.QualificationStatus, Content = e.QualificationContent } });
        });
    }
}
