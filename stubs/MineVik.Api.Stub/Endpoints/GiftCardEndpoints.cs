// The signed-in employee's gift cards: list, claim with a chosen vendor, delete.
namespace MineVik.Api.Stub;

public static class GiftCardEndpoints
{
    public record SelectVendor(Guid GiftCardEntryId, int VendorId);

    public static void MapGiftCardEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/gift-cards", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state) return Api.Ok(state.GiftCards.Where(g => g.EmployeeNumber == number).ToList());
        });
        api.MapPatch("/gift-cards/redemption", (SelectVendor request, HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
            {
                var card = state.GiftCards.FirstOrDefault(g => g.Id == request.GiftCardEntryId && g.EmployeeNumber == number && g.RedeemedOn == null);
                if (card is null) return Api.Error("Unknown or already claimed gift card.", 404);
                var vendor = card.VendorOptions.FirstOrDefault(v => v.VendorId == request.VendorId);
                if (vendor is null) return Results.ValidationProblem(new Dictionary<string, string[]> { ["VendorId"] = ["Choose one of the card's vendors."] });
                card.RedeemedOn = DateTime.UtcNow;
                card.CardType = vendor.VendorName;
                card.CardNumber = $"6006{Random.Shared.NextInt64(100_000_000_000, 1_000_000_000_000)}";
                card.CardPin = $"{Random.Shared.Next(1000, 10000)}";
                card.ClaimUrl = $"https://rewards.example.com/claim/{card.Id.ToString()[..8]}";
                return Api.Ok(card);
            }
        });
        api.MapDelete("/gift-cards/{id:guid}", (Guid id, HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
                return state.GiftCards.RemoveAll(g => g.Id == id && g.EmployeeNumber == number) == 0 ? Api.Error("Unknown gift card.", 404) : Api.Ok(id);
        });
    }
}
