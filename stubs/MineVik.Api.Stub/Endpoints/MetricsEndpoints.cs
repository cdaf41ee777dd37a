// Usage metrics posted by the app, kept in memory.
namespace MineVik.Api.Stub;

public static class MetricsEndpoints
{
    public static void MapMetricsEndpoints(this RouteGroupBuilder api) =>
        api.MapPost("/metrics", (Metric body, HttpContext ctx, StubState state) =>
        {
            var metric = body with { Id = Guid.NewGuid(), EmployeeNumber = StubState.CurrentEmployee(ctx).EmployeeNumber, UtcCreated = DateTime.UtcNow };
            lock (state) state.Metrics.Add(metric);
            return Api.Ok(metric);
        });
}
