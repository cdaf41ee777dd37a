// Whether the signed-in employee may order card applications now.
namespace MineVik.Api.Stub;

public static class ApplicationOrderEndpoints
{
    public static void MapApplicationOrderEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/application-order/form-status", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var o = state.ApplicationOrder;
            var now = DateTime.UtcNow;
            int tier = state.TierIndex(e), minTier = state.PerformanceTiers.FindIndex(t => t.PerformanceTierTypeFriendlyName == o.MinimumRequiredPerformanceTierTypeFriendlyName);
            bool ordered;
            lock (state) ordered = o.Orders.Any(x => x.EmployeeNumber == e.EmployeeNumber && x.UtcCreated >= o.OrderWindowStart && x.UtcCreated <= o.OrderWindowEnd);
            var status = now < o.OrderWindowStart || now > o.OrderWindowEnd ? "order-period-closed"
                : tier < minTier ? "order-not-available-tier"
                : ordered ? "order-submitted" : "order-period-open";
            return Api.Ok(new
            {
                OrderFormStatus = status,
                IsOrderFormNavigationEnabled = e.ChannelName == Channel.InFlight && status != "order-period-closed",
                o.MinimumRequiredPerformanceTierTypeFriendlyName,
                OrderFormPerformanceTierTypeFriendlyName = state.PerformanceTiers[tier].PerformanceTierTypeFriendlyName,
                o.IsInitialsSubmissionEnabled,
                OrderFormPrefillFields = new { e.EmployeeNumber, Initials = $"{e.FirstName[..1]}{e.LastName[..1]}" }
            }, status == "order-not-available-tier" ? $"Application ordering opens at {state.PerformanceTiers[minTier].PerformanceTierTypeName}." : null);
        });
}
