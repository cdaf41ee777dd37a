/*
 * Covers the promotion opt-in page and a prize order form. Opting in shows a toast and then an
 * opted-in panel on every later visit. Employees on leave, or visiting after the window closed,
 * get their own panel with no button. The order form refuses a missing address, stores a complete
 * submission and afterwards redirects to the thank-you page. A separate route sends each channel
 * to its own instructions PDF.
 */
namespace MineVik.Web.GaldaNo.Tests.Rewards;

public class PromotionAndOrderTests : GaldaNoTestContext
{
    /// <summary>
    /// The order route holds the id of the single seeded order, which belongs to one employee. The
    /// thank-you route is where a completed order goes.
    /// </summary>
    private const string TicketOrder = "/m/2023/spring-splash/order/5a1f0c2e-3b4d-4e6f-8a9b-0c1d2e3f4a51";
    private const string ThankYou = "/m/2023/spring-splash/order/thankyou";

    [Fact]
    public async Task PromotionOptIn_ShowsTheToast_AndTheOptedInPanelOnEveryLaterVisit()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/promotion-register");

        cut.WaitForAssertion(() => cut.Find("button.btn-blue-arrow").Click());

        cut.WaitForAssertion(() => Assert.Contains("Thanks for registering for the Winter Sprint!", cut.Markup));
        cut.WaitForAssertion(() => Assert.Contains("You're registered for the Winter Sprint!", cut.Find(".bg-primary").TextContent));
        Assert.Contains("100001", StubState.Rewards.PromotionOptIn.OptedIn);
        // A new render checks that the opted-in state is read from the stub, so the button is gone
        // on later visits.
        var later = RenderApp("/promotion-register");
        later.WaitForAssertion(() => Assert.Contains("You're registered for the Winter Sprint!", later.Find(".bg-primary").TextContent));
        Assert.Empty(later.FindAll("button.btn-blue-arrow"));
    }

    [Theory]
    [InlineData("100006", false, ".bg-leave-of-absence", "while on leave")]
    [InlineData("100001", true, ".bg-gray-2", "Registration for the Winter Sprint has closed.")]
    public async Task PromotionOptIn_OnLeaveOrClosed_ShowsItsPanel(string employeeNumber, bool closed, string panel, string message)
    {
        await SignInAsync(employeeNumber);
        // The end of the opt-in window is moved to the day before rendering, so the closed panel
        // shows instead of the button.
        if (closed) lock (StubState) StubState.Rewards.PromotionOptIn.OptInSegmentDateEnd = DateTime.UtcNow.AddDays(-1);

        var cut = RenderApp("/promotion-register");

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Find(panel).TextContent));
        Assert.Empty(cut.FindAll("button.btn-blue-arrow"));
    }

    [Fact]
    public async Task SpringSplashOrder_RefusesAMissingAddress_AcceptsACompleteOrder_ThenGoesStraightToThankYou()
    {
        await SignInAsync("200001");
        var cut = RenderApp(TicketOrder);
        // The full name is prefilled from the signed-in employee, and only its first word is
        // compared.
        cut.WaitForAssertion(() => Assert.Equal("Tom", cut.Find("#FullName").GetAttribute("value")!.Split(' ')[0]));
        cut.Find("#City").Change("Dallas");
        cut.Find("#State").Change("TX");
        cut.Find("#ZipCode").Change("75261");
        cut.Find("#PhoneNumber").Change("972-555-0100");
        cut.Find("#DropDownListLensType").Change("Green Classic");

        // Everything except the first address line is filled in. The submit shows the address
        // message and leaves the order's submission null.
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Please enter your address.", cut.Markup));
        Assert.Null(StubState.Rewards.PrizeOrders[0].Submission);

        cut.Find("#Address1").Change("1 Terminal Dr");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith(ThankYou, CurrentUri));
        cut.WaitForAssertion(() => Assert.Contains("Thank you!", cut.Markup));
        var order = StubState.Rewards.PrizeOrders[0].Submission!;
        // The country is stored as US although the test never enters one.
        Assert.Equal(("1 Terminal Dr", "Green Classic", "US"), (order.Address1, order.LensColor, order.Country));
        // Reopening a completed order goes straight to the thank-you route instead of showing the
        // form again.
        var again = RenderApp(TicketOrder);
        again.WaitForAssertion(() => Assert.EndsWith(ThankYou, CurrentUri));
    }

    [Fact]
    public async Task SpringSplashOrder_OfAnotherEmployee_GoesHome()
    {
        await SignInAsync("100001");

        // The order belongs to a different employee, so this employee is sent to the home page.
        var cut = RenderApp(TicketOrder);

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", CurrentUri));
    }

    [Theory]
    [InlineData("100001", "https://rewards-portal.example/userfiles/documents/inflight/inflight-digital-giftcard-mobile-instructions.pdf")]
    [InlineData("200001", "https://rewards-portal.example/userfiles/documents/ticket/airport-digital-giftcard-mobile-instructions.pdf")]
    public async Task DigitalGiftCardInstructions_SendsEachChannelToItsPdf(string employeeNumber, string pdf)
    {
        // The two employees are on different channels, and the page navigates each to its
        // channel's PDF.
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/digital-giftcard-instructions");

        cut.WaitForAssertion(() => Assert.Equal(pdf, CurrentUri));
    }
}
