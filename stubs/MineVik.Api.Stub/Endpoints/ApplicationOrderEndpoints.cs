// Card application ordering: whether the signed-in employee may order now, address verification, placing an order and the order history.
using System.Text.RegularExpressions;

namespace MineVik.Api.Stub;

public static class ApplicationOrderEndpoints
{
    public static void MapApplicationOrderEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/application-order/form-status", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var o = state.ApplicationOrder;
            var status = state.OrderFormStatus(e);
            int tier = state.TierIndex(e), minTier = state.PerformanceTiers.FindIndex(t => t.PerformanceTierTypeFriendlyName == o.MinimumRequiredPerformanceTierTypeFriendlyName);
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
        api.MapPost("/application-order/address-verification", (OrderAddress address, StubState state) => Api.Ok(state.VerifyAddress(address)));
        api.MapPost("/application-order", (HttpContext ctx, OrderSubmission s, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var o = state.ApplicationOrder;
            var errors = new Dictionary<string, string[]>();
            void Check(bool ok, string key, string message) { if (!ok) errors[key] = [message]; }
            var status = state.OrderFormStatus(e);
            Check(status == "order-period-open", "", status switch
            {
                "order-period-closed" => "The ordering window is closed.",
                "order-not-available-tier" => "Your performance tier cannot order applications yet.",
                _ => "You have already placed an order in this ordering window."
            });
            Check(!o.IsInitialsSubmissionEnabled || Regex.IsMatch(s.Initials ?? "", "^[A-Za-z]{1,3}$"), "Initials", "Enter your initials (up to 3 letters).");
            Check(Regex.IsMatch(s.PhoneNumber ?? "", @"^\d{3}-?\d{3}-?\d{4}$"), "PhoneNumber", "Enter a 10-digit phone number.");
            Check(!string.IsNullOrWhiteSpace(s.Address1), "Address1", "Street Address 1 is required.");
            Check(!string.IsNullOrWhiteSpace(s.City), "City", "City is required.");
            Check(StubState.StateCodes.Contains(s.State), "State", "Select a valid state.");
            Check(Regex.IsMatch(s.ZipCode ?? "", @"^\d{5}$"), "ZipCode", "Zip Code must be 5 digits.");
            Check(s.ApplicationQuantity is 250 or 500, "ApplicationQuantity", "Order 250 or 500 applications.");
            if (errors.Count > 0) return Results.ValidationProblem(errors);
            ApplicationOrder order;
            lock (state)
            {
                var now = DateTime.UtcNow;
                var number = (10001 + o.Orders.Count).ToString();
                order = new ApplicationOrder
                {
                    OrderNumber = number, EmployeeNumber = e.EmployeeNumber, Initials = o.IsInitialsSubmissionEnabled ? s.Initials!.ToUpperInvariant() : null,
                    PhoneNumber = s.PhoneNumber!, Address1 = s.Address1!, Address2 = s.Address2, City = s.City!, State = s.State!, ZipCode = s.ZipCode!,
                    ApplicationQuantity = s.ApplicationQuantity, ArePensOrdered = s.ArePensOrdered, UtcCreated = now,
                    TrackingNumber = $"7749{number.PadLeft(8, '0')}", UtcEstimatedDeliveryDate = now.Date.AddDays(5)
                };
                o.Orders.Add(order);
            }
            return Api.Ok(new { order.OrderNumber }, $"Your order #{order.OrderNumber} was placed.");
        });
        api.MapGet("/application-order/history", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            List<ApplicationOrder> orders;
            lock (state) orders = state.ApplicationOrder.Orders.Where(x => x.EmployeeNumber == e.EmployeeNumber).OrderByDescending(x => x.UtcCreated).ToList();
            var active = orders.FirstOrDefault();
            return Api.Ok(new
            {
                Orders = orders.Select(x => new
                {
                    x.OrderNumber, x.Initials, x.PhoneNumber, x.Address1, x.Address2, x.City, x.State, x.ZipCode, x.ApplicationQuantity, x.ArePensOrdered,
                    UtcDateOrdered = x.UtcCreated, x.TrackingNumber, OrderStatus = x.UtcDateDelivered.HasValue ? "Delivered" : x.UtcDateShipped.HasValue ? "Shipped" : "Ordered"
                }),
                ActiveOrderTrackingDetail = active is null ? null : new
                {
                    active.OrderNumber, active.TrackingNumber, UtcDateOrdered = active.UtcCreated, active.UtcDateShipped, active.UtcDateDelivered, active.UtcEstimatedDeliveryDate
                }
            });
        });
    }
}
