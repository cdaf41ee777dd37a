// The signed-in employee's gift cards.
namespace MineVik.Api.Stub;

public static class GiftCardEndpoints
{
    public static void MapGiftCardEndpoints(this RouteGroupBuilder api) =>
        api.MapGet("/gift-cards", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state) return Api.Ok(state.GiftCards.Where(g => g.EmployeeNumber == number).ToList());
        });
}
