// Stand-in for the MineVik REST API and the outside sign-in service.
using System.Text.Json.Serialization;
using MineVik.Api.Stub;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
builder.Services.AddSingleton(StubState.Load());
var app = builder.Build();

app.UseStaticFiles(); // wwwroot/widgets: the outside widgets' stand-ins that the app loads
app.MapSignInEndpoints();
var api = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) =>
{
    var employee = ctx.HttpContext.RequestServices.GetRequiredService<StubState>().Authenticate(StubState.BearerToken(ctx.HttpContext));
    if (employee is null) return Api.Error("Unauthorized", 401);
    ctx.HttpContext.Items["Employee"] = employee;
    return await next(ctx);
});
api.MapAuthEndpoints();
api.MapSiteUserEndpoints();
api.MapMetricsEndpoints();
api.MapPerformanceTierEndpoints();
api.MapMapEndpoints();
api.MapSiteContentEndpoints();
api.MapGiftCardEndpoints();
api.MapEventsEndpoints();
api.MapApplicationOrderEndpoints();
api.MapSupportEndpoints();
api.MapProfileEndpoints();
api.MapWebPortalEndpoints();
api.MapContentEndpoints();
api.MapRoadshowsEndpoints();
app.MapSiteEventEndpoints();
api.MapRewardsEndpoints(app);

app.Run();
