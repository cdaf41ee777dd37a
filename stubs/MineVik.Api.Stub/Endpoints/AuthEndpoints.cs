// API sign-out: forgets the caller's token.
namespace MineVik.Api.Stub;

public static class AuthEndpoints
{
    public static void MapAuthEndpoints(this RouteGroupBuilder api) =>
        api.MapPost("/auth/logout", (HttpContext ctx, StubState state) =>
        {
            state.RemoveToken(StubState.BearerToken(ctx));
            return Api.Ok(true);
        });
}
