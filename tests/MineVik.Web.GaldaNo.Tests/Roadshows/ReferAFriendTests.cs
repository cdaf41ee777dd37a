using System.Net;

namespace MineVik.Web.GaldaNo.Tests.Roadshows;

public class ReferAFriendTests : GaldaNoTestContext
{
    /// <summary>
    /// Signs in as 100001 and waits for the entry field.
    /// </summary>
    private async Task<IRenderedComponent<App>> RenderReferAFriendAsync()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/refer-a-friend");
        cut.WaitForAssertion(() => cut.Find("#employeeNumberToRefer"));
        return cut;
    }

    private static void Refer(IRenderedComponent<App> cut, string employeeNumber)
    {
        cut.Find("#employeeNumberToRefer").Change(employeeNumber);
        cut.Find("button.btn-blue-arrow").Click();
    }

    /// <summary>
    /// List 0 is the current referrals and list 1 the past ones. Each row's name comes from
    /// .raf-middle under that heading's parent.
    /// </summary>
    private static string[] Rows(IRenderedComponent<App> cut, int list) =>
        cut.FindAll("#refer-a-friend h3")[list].ParentElement!.QuerySelectorAll(".raf-middle").Select(e => e.TextContent).ToArray();

    [Fact]
    public async Task ListsCurrentAndPastReferrals()
    {
        var cut = await RenderReferAFriendAsync();

        // Sorted, because the order of the rows is not part of the check.
        Assert.Equal(["Maya Chen", "Noah Patel"], Rows(cut, 0).Order());
        Assert.Equal(["Grace Kim", "Luis Ortega"], Rows(cut, 1).Order());
        Assert.Contains("1 more approved application to go", cut.Markup);
        Assert.Contains("Not eligible to refer again", cut.Markup);
    }

    [Fact]
    public async Task AcceptsAValidEmployeeNumber_AndAddsItToTheCurrentReferrals()
    {
        var cut = await RenderReferAFriendAsync();

        Refer(cut, "100006");

        cut.WaitForAssertion(() => Assert.Equal("Sofia Rossi (100006) was added to your referrals.", cut.Find("#alertSuccess div").TextContent));
        cut.WaitForAssertion(() => Assert.Contains("Sofia Rossi", Rows(cut, 0)));
        Assert.Contains(StubState.Roadshows.Referrals, r => r.ReferrerEmployeeNumber == "100001" && r.EmployeeNumber == "100006" && r.IsCurrent);
    }

    [Fact]
    public async Task ReferAgain_MakesAPastReferralCurrent()
    {
        var cut = await RenderReferAFriendAsync();

        // The refer-again button of the past referral Luis Ortega (100003).
        cut.Find("button.text-blue-7").Click();

        cut.WaitForAssertion(() => Assert.Contains("Luis Ortega", Rows(cut, 0)));
        Assert.Contains("Luis Ortega (100003) was added to your referrals.", cut.Find("#alertSuccess").TextContent);
    }

    [Theory]
    [InlineData("", "Enter the employee number of the person you are referring.")]
    [InlineData("999999", "Employee number 999999 was not found.")]
    [InlineData("100002", "Employee 100002 has already been referred.")]
    [InlineData("100004", "Employee 100004 is not eligible to be referred.")]
    public async Task RefusesAnEmptyUnknownIneligibleOrReferredEmployeeNumber(string employeeNumber, string message)
    {
        var cut = await RenderReferAFriendAsync();

        Refer(cut, employeeNumber);

        cut.WaitForAssertion(() => Assert.Equal(message, cut.Find("#alertDanger div").TextContent));
        // Four referrals are held in the stub, and none is added on a refusal.
        Assert.Equal(4, StubState.Roadshows.Referrals.Count);
    }

    [Fact]
    public async Task OnLeaveEmployee_SeesTheReferrals_WithoutTheEntryForm()
    {
        // An on-leave employee sees the lists but cannot refer.
        await SignInAsync("100003");

        var cut = RenderApp("/refer-a-friend");

        cut.WaitForAssertion(() => cut.Find("#refer-a-friend"));
        Assert.Empty(cut.FindAll("#employeeNumberToRefer"));
    }

    [Fact]
    public async Task ProgramStatusFailure_ShowsItsOwnMessage_AndTheReferralsStillLoad()
    {
        // Registered before the render, so every HttpClient made during it fails only the
        // program-status call.
        Services.ConfigureHttpClientDefaults(b => b.AddHttpMessageHandler(() => new FailingPath("/api/site-user/program-status")));

        var cut = await RenderReferAFriendAsync();

        Assert.Equal("Failed to load program status.", cut.Find("#alertDanger div").TextContent);
        Assert.Contains("Maya Chen", Rows(cut, 0));
        Refer(cut, "100006");
        // A successful referral clears the program-status error.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#alertDanger")));
    }

    /// <summary>
    /// Answers 500 for the one path and passes every other request on.
    /// </summary>
    private class FailingPath(string path) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            request.RequestUri!.AbsolutePath == path ? Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError)) : base.SendAsync(request, cancellationToken);
    }
}
