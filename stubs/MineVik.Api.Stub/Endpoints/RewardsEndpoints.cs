// Prize claim keys, prize claims (public: no token), the promotion opt-in and the Spring Splash prize orders.
namespace MineVik.Api.Stub;

public static class RewardsEndpoints
{
    public record OptInRequest(string? OptInSegmentKeyName);

    public static void MapRewardsEndpoints(this RouteGroupBuilder api, IEndpointRouteBuilder app)
    {
        api.MapGet("/prize-claim-keys/{campaignKeyName}", (string campaignKeyName, HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
                return state.Rewards.PrizeClaimKeys.FirstOrDefault(k => k.EmployeeNumber == number && k.CampaignKeyName == campaignKeyName) is { } k
                    ? Api.Ok(new { PrizeClaimKey = k.Key, k.StartDate, k.EndDate, k.PrizeValue })
                    : Api.Error("No prize claim key for this campaign.", 404);
        });
        app.MapGet("/api/prize-claim/{claimKey}", (string claimKey, StubState state) =>
        {
            lock (state)
            {
                var entry = state.Rewards.PrizeEntries.FirstOrDefault(e => e.ClaimKey == claimKey);
                if (entry is null) return Api.Error("Unknown claim key.", 404);
                var result = Api.Ok(new { entry.IsRedeemed, entry.CampaignStartDate, entry.CampaignEndDate, entry.IsGiftCard, entry.PrizeClaimContent, entry.GidgetUrl, entry.NewPromotionName });
                entry.IsRedeemed |= DateTime.UtcNow >= entry.CampaignStartDate && DateTime.UtcNow <= entry.CampaignEndDate;
                return result;
            }
        });
        api.MapGet("/promotion-opt-in", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            lock (state)
            {
                var p = state.Rewards.PromotionOptIn;
                var isOpen = IsOpen(p);
                var isIn = p.OptedIn.Contains(e.EmployeeNumber);
                var message = isIn ? p.OptedInMessage : e.IsOnLeave && isOpen ? p.OnLeaveMessage : isOpen ? p.RegisterMessage : p.MissedMessage;
                return Api.Ok(new { p.OptInSegmentKeyName, p.OptInSegmentDateEnd, IsOptInPeriodOpen = isOpen, IsUserInOptInSegment = isIn,
                    IsUserOnLeave = e.IsOnLeave, Message = message, Content = new { p.Content } });
            }
        });
        api.MapPost("/promotion-opt-in", (OptInRequest request, HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            lock (state)
            {
                var p = state.Rewards.PromotionOptIn;
                if (request.OptInSegmentKeyName != p.OptInSegmentKeyName)
                    return Results.ValidationProblem(new Dictionary<string, string[]> { ["OptInSegmentKeyName"] = ["Unknown promotion."] });
                if (!IsOpen(p) || e.IsOnLeave) return Api.Error("The promotion is not open to you.");
                if (!p.OptedIn.Contains(e.EmployeeNumber)) p.OptedIn.Add(e.EmployeeNumber);
                return Api.Ok(new { Toast = new { Body = p.ToastBody } });
            }
        });
        api.MapGet("/prize-orders/{id:guid}", (Guid id, HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            lock (state)
            {
                var order = state.Rewards.PrizeOrders.FirstOrDefault(o => o.PrizeOrderId == id);
                if (order is null) return Api.Error("Unknown prize order.", 404);
                var isAllowed = order.EmployeeNumber == e.EmployeeNumber;
                return Api.Ok(new
                {
                    IsAllowed = isAllowed,
                    HasRedeemed = order.Submission != null,
                    PrizeOrderDetail = isAllowed ? new { order.PrizeOrderId, e.EmployeeNumber, FullName = $"{e.FirstName} {e.LastName}" } : null,
                    DropDownCountries = Options(state.Rewards.Countries),
                    DropDownListLensTypes = Options(state.Rewards.LensTypes)
                });
            }
        });
        api.MapPatch("/prize-orders/ray-ban", (RayBanOrder request, HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
            {
                var order = state.Rewards.PrizeOrders.FirstOrDefault(o => o.PrizeOrderId == request.PrizeOrderId && o.EmployeeNumber == number && o.Submission == null);
                if (order is null) return Api.Error("Unknown or already redeemed prize order.", 404);
                var errors = new Dictionary<string, string[]>();
                foreach (var (field, value) in new[] { ("Address1", request.Address1), ("City", request.City), ("State", request.State), ("ZipCode", request.ZipCode), ("PhoneNumber", request.PhoneNumber) })
                    if (string.IsNullOrWhiteSpace(value)) errors[field] = [$"{field} is required."];
                if (!state.Rewards.LensTypes.Any(l => l.Value == request.LensColor)) errors["LensColor"] = ["Choose one of the lenses."];
                if (!state.Rewards.Countries.Any(c => c.Value == request.Country)) errors["Country"] = ["Choose one of the countries."];
                if (errors.Count > 0) return Results.ValidationProblem(errors);
                order.Submission = request;
                return Api.Ok(request);
            }
        });
    }

    private static bool IsOpen(PromotionOptInState p) => DateTime.UtcNow >= p.OptInSegmentDateStart && DateTime.UtcNow <= p.OptInSegmentDateEnd;

    private static IEnumerable<object> Options(List<DropDownOption> options) => options.Select((o, i) => new { o.Value, o.Text, IsSelected = i == 0 });
}
