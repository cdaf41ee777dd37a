/*
 * Checks the My Earnings page against figures computed from the same StubState that the page's API
 * calls read. Tests add applications to an employee's record after sign-in and before rendering.
 * Expected values come from StubState helpers such as MonthEarnings, so the assertions follow the
 * stub's own arithmetic rather than fixed numbers.
 */
using AngleSharp.Dom;
using MineVik.Api.Stub;

namespace MineVik.Web.GaldaNo.Tests.Orders;

public class MyEarningsTests : GaldaNoTestContext
{
    /// <summary>
    /// Matches the full trimmed text of a row's first cell, including any text nested in it, as in
    /// "Total Applications RECEIVED1", and returns the second cell. First throws when no row has
    /// the label.
    /// </summary>
    private static string Cell(IRenderedComponent<App> cut, string label) =>
        cut.FindAll("tr").First(r => r.FirstElementChild!.TextContent.Trim() == label).Children[1].TextContent.Trim();

    [Theory]
    [InlineData("100001", "Digital Applications Received")]
    [InlineData("200001", "Download the New CyviVel® Cash App")]
    public async Task MyEarnings_ShowsApplicationsByTier_EarningsAndGiftCardHistory_OfTheUser(string employeeNumber, string channelText)
    {
        await SignInAsync(employeeNumber);
        var e = StubState.FindEmployee(employeeNumber)!;
        var today = DateTime.UtcNow.Date;
        // Adds an approved application dated today, so the current month has at least one.
        e.Applications.Add(new Application(today, ApplicationStatus.Approved));
        // Computed after the addition, so the expected totals include the new application.
        var month = StubState.MonthEarnings(e, today.Year, today.Month);
        var gifts = StubState.MyEarnings.GiftCardRewards.Where(r => r.EmployeeNumber == employeeNumber).ToList();

        var cut = RenderApp("/my-earnings");

        // C0 formats with the current culture on both sides, so the comparison holds whatever
        // culture runs the tests.
        cut.WaitForAssertion(() => Assert.Equal(month.Total.ToString("C0"), cut.Find(".amount").TextContent.Trim()));
        foreach (var tier in month.Tiers)
            Assert.Contains($"{tier.ApplicationCount} approved app{(tier.ApplicationCount == 1 ? "" : "s")} at {tier.PerformanceTierTypeName} ({tier.PaymentPerApproval:C0} each)", cut.Markup);
        Assert.Equal(month.Submitted.Count.ToString(), Cell(cut, "Total Applications RECEIVED1"));
        Assert.Contains(gifts.Sum(g => g.Amount).ToString("C0"), cut.Markup);
        // Only gift cards from the current year are checked by name, while the amount above sums
        // all of them.
        Assert.All(gifts.Where(g => g.Date.Year == today.Year), g => Assert.Contains(g.Name, cut.Markup));
        Assert.Contains(channelText, cut.Markup);
        cut.WaitForAssertion(() => Assert.Contains(StubState.Content.Single(c => c.HttpFriendlyName == "my-account").Html, cut.Markup));
    }

    [Fact]
    public async Task MyEarnings_SplitsTheMonthsApplications_IntoDigitalAndPaper_AndCountsPending()
    {
        await SignInAsync("100006");
        var e = StubState.FindEmployee("100006")!;
        var today = DateTime.UtcNow.Date;
        // Adds three entries: one at midnight today, one an hour later (both approved), and one
        // two hours later (pending).
        e.Applications.AddRange([new(today, ApplicationStatus.Approved), new(today.AddHours(1), ApplicationStatus.Approved), new(today.AddHours(2), ApplicationStatus.Pending)]);
        StubState.MyEarnings.PaperApplicationDates["100006"] = [today];
        // Counts every application in the current month, including any the employee record already
        // had.
        var submitted = e.Applications.Count(a => a.Date.Year == today.Year && a.Date.Month == today.Month);
        // Application.Date is compared as a full DateTime, so only entries at exactly midnight
        // today match the single paper date. Of the three added, only the first counts, which
        // makes paper at least 1.
        var paper = e.Applications.Count(a => a.Date == today);

        var cut = RenderApp("/my-earnings");

        cut.WaitForAssertion(() => Assert.Equal(submitted.ToString(), Cell(cut, "Total Applications RECEIVED1")));
        Assert.Equal((submitted - paper).ToString(), Cell(cut, "- Digital Applications Received"));
        Assert.Equal(paper.ToString(), Cell(cut, "- Paper Applications Received"));
        // Pending is counted over all of the employee's applications, not just this month's.
        Assert.Equal(e.Applications.Count(a => a.Status == ApplicationStatus.Pending).ToString(), cut.Find(".pending-applications th:last-child").TextContent.Trim());
    }

    [Fact]
    public async Task TicketAppTile_SendsTheMetric_AndOpensTheDownloadLink()
    {
        await SignInAsync("200001");
        var cut = RenderApp("/my-earnings");
        cut.WaitForAssertion(() => cut.Find("a[href='http://localhost/mobile-app/ticket']"));

        cut.Find("a[href='http://localhost/mobile-app/ticket']").Click();

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/mobile-app/ticket", CurrentUri));
        // Assert.Single also proves the click sent the metric exactly once.
        var metric = Assert.Single(StubState.Metrics, m => m.Action == "TicketAppDownloadSmartLink");
        Assert.Equal(("200001", "download-tkt-ma-map-button", "my-earnings"), (metric.EmployeeNumber, metric.Target, metric.Screen));
    }
}
