/*
 * Drives the application-order form end to end. Each test signs in, opens the form, fills fields
 * by element id, submits, and steps through the address-verification modal buttons, asserting on
 * both the markup and StubState's order list. Some tests change StubState between modal steps, for
 * example by closing the window or clearing tokens, so the server's refusal runs after client
 * validation has passed. The order list holds exactly one entry at the start, which is why the
 * tests that expect no submission assert Single on it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace MineVik.Web.GaldaNo.Tests.Orders;

public class ApplicationOrderTests : GaldaNoTestContext
{
    /// <summary>
    /// The form appears only after the page's async loads finish, so the wait blocks until it
    /// exists.
    /// </summary>
    private async Task<IRenderedComponent<App>> OpenFormAsync(string employeeNumber = "100001")
    {
        await SignInAsync(employeeNumber);
        var cut = RenderApp("/more/application-order/form");
        cut.WaitForAssertion(() => cut.Find("form"));
        return cut;
    }

    /// <summary>
    /// When initials is null the field is left as the form filled it, and an empty string clears
    /// it. Fill always submits, so callers only assert.
    /// </summary>
    private static void Fill(IRenderedComponent<App> cut, string address1, string city, string state, string zip, string? initials = null)
    {
        if (initials != null) cut.Find("#Initials").Change(initials);
        cut.Find("#txtnumber").Change("817-555-0199");
        cut.Find("#Address1").Change(address1);
        cut.Find("#City").Change(city);
        cut.Find("#DropDownListStates").Change(state);
        cut.Find("#ZipCode").Change(zip);
        // Quantity 500 and the pens choice "true" are what the first test expects back as
        // ApplicationQuantity 500 and ArePensOrdered true.
        cut.Find("#app500").Change("500");
        cut.Find("#appyes").Change("true");
        cut.Find("form").Submit();
    }

    [Fact]
    public async Task InFlightUserInTheWindow_OrdersWithTheSuggestedAddress_ThenSeesTrackingAndTheSubmittedStatus()
    {
        var cut = await OpenFormAsync();
        Fill(cut, "4333 amon carter boulevard", "Ft Worth", "TX", "76155");
        cut.WaitForAssertion(() => Assert.Contains("Success! We were able to verify your address.", cut.Markup));

        // Wrapping the click in WaitForAssertion retries until the modal's buttons exist. The last
        // "Select Address" is taken, and the confirm step below shows the uppercase address
        // without the typed wording, which shows that this button picked the suggested address.
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Where(b => b.TextContent == "Select Address").Last().Click());

        cut.WaitForAssertion(() => Assert.Contains("4333 AMON CARTER BLVD", cut.Find(".blazored-modal").TextContent));
        var confirm = cut.Find(".blazored-modal").TextContent;
        Assert.Contains("FORT WORTH, TX 76155", confirm);
        Assert.DoesNotContain("amon carter boulevard", confirm);
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Contains("Submit")).Click());

        cut.WaitForAssertion(() => Assert.EndsWith("/more/application-order/tracking-history", CurrentUri));
        // Excluding order 10001, the one already present, lets Single find only the order just
        // placed.
        var order = StubState.ApplicationOrder.Orders.Single(o => o.EmployeeNumber == "100001" && o.OrderNumber != "10001");
        // Initials were never typed, so "AF" is whatever the form held on its own.
        Assert.Equal(("4333 AMON CARTER BLVD", "FORT WORTH", "TX", "76155", "AF", 500, true),
            (order.Address1, order.City, order.State, order.ZipCode, order.Initials, order.ApplicationQuantity, order.ArePensOrdered));
        cut.WaitForAssertion(() => Assert.Contains(order.TrackingNumber, cut.Markup));
        Assert.Contains($"Order #{order.OrderNumber}", cut.Find(".flipper-accordion-toggle").TextContent);
        Assert.Contains("Order placed", cut.Markup);
        // Two accordions: the new order and the one already present.
        Assert.Equal(2, cut.FindAll(".flipper-accordion").Count);

        // Going back to the form address shows the submitted status in place of the form.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/more/application-order/form");
        cut.WaitForAssertion(() => Assert.Contains("Your order has been submitted.", cut.Markup));
    }

    /// <summary>
    /// In the first row, an address that cannot be verified is offered as typed. In the second, a
    /// PO box is rejected with both reasons and no "Select Address" button.
    /// </summary>
    [Theory]
    [InlineData("1 Nowhere Lane", "Springfield", "IL", "62999", "We were not able to verify your address", "1 Nowhere Lane")]
    [InlineData("PO Box 12", "Manchester", "NH", "03101", "Applications cannot be shipped to a PO Box.", "The street address must start with a house number.")]
    public async Task AddressVerification_OffersTheEnteredAddress_OrRejectsItWithReasons(string address1, string city, string state, string zip, string text1, string text2)
    {
        var cut = await OpenFormAsync();
        Fill(cut, address1, city, state, zip);

        cut.WaitForAssertion(() => Assert.Contains(text1, cut.Find(".blazored-modal").TextContent));
        Assert.Contains(text2, cut.Find(".blazored-modal").TextContent);
        // Select Address is clicked only when the modal offers it. Edit then closes the modal in
        // both cases, and no order is added.
        if (cut.FindAll(".blazored-modal button").Any(b => b.TextContent == "Select Address"))
            cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").First(b => b.TextContent == "Select Address").Click());
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent == "Edit").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".blazored-modal")));
        Assert.Single(StubState.ApplicationOrder.Orders);
    }

    [Theory]
    [InlineData("", "TX", "#City", "City is required.")]
    [InlineData("Fort Worth", "ZZ", "#DropDownListStates", "Select a valid state.")]
    public async Task MissingFieldOrInvalidState_IsRefusedBesideTheField(string city, string state, string field, string message)
    {
        var cut = await OpenFormAsync();
        // Confirms the state dropdown holds real options, so "ZZ" is a value outside them.
        Assert.NotNull(cut.Find("#DropDownListStates option[value='NH']"));

        Fill(cut, "4333 Amon Carter Blvd", city, state, "76155");

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Find(".validation-errors").TextContent));
        Assert.Contains("invalid", cut.Find(field).ClassName);
        // No modal appears, so verification never starts when client validation fails.
        Assert.Empty(cut.FindAll(".blazored-modal"));
    }

    [Fact]
    public async Task StubRefusesAnOrder_WithoutInitials_OrOnceTheWindowHasClosed()
    {
        var cut = await OpenFormAsync();
        Fill(cut, "4333 Amon Carter Blvd", "Fort Worth", "TX", "76155", initials: "");
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Last(b => b.TextContent == "Select Address").Click());
        // The window closes after address selection but before Submit, so only the stub can refuse
        // the order.
        StubState.ApplicationOrder.OrderWindowEnd = DateTime.UtcNow.AddMinutes(-1);
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Contains("Submit")).Click());

        // Order() sorts the messages, so the check does not depend on the sequence in which the
        // server lists them.
        cut.WaitForAssertion(() => Assert.Equal(["Enter your initials (up to 3 letters).", "The ordering window is closed."],
            cut.FindAll(".validation-errors li").Select(li => li.TextContent).Order()));
        cut.WaitForAssertion(() => Assert.Contains("invalid", cut.Find("#Initials").ClassName));
        Assert.Single(StubState.ApplicationOrder.Orders);
    }

    [Fact]
    public async Task FailedOrderPost_ShowsTheServerError()
    {
        var cut = await OpenFormAsync();
        Fill(cut, "4333 Amon Carter Blvd", "Fort Worth", "TX", "76155");
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Last(b => b.TextContent == "Select Address").Click());
        // Clearing the tokens makes the stub refuse the stored bearer token, so the order POST
        // fails.
        StubState.Tokens.Clear();
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Contains("Submit")).Click());

        cut.WaitForAssertion(() => Assert.Contains("Failed to submit the order form.", cut.Find("form").TextContent));
        Assert.Single(StubState.ApplicationOrder.Orders);
    }

    [Theory]
    [InlineData("diamond-aviator", 1, "Application ordering opens at Diamond Aviator.")]
    [InlineData("gold-aviator", -1, "The ordering window is closed right now.")]
    public async Task UserBelowTheTierOrOutsideTheWindow_SeesTheStatusMessage(string minimumTier, int windowEndMonths, string message)
    {
        // The tier and window are set before sign-in and render, so the first load already sees
        // them. An end date one month ahead keeps the window open while the tier blocks the user,
        // and one month back closes it.
        StubState.ApplicationOrder.MinimumRequiredPerformanceTierTypeFriendlyName = minimumTier;
        StubState.ApplicationOrder.OrderWindowEnd = DateTime.UtcNow.AddMonths(windowEndMonths);
        await SignInAsync("100001");

        var cut = RenderApp("/more/application-order/form");

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Markup));
        Assert.Empty(cut.FindAll("form"));
    }
}
