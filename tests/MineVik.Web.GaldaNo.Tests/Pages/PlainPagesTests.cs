/*
 * Renders App at single addresses and checks the resulting markup, the NavigationManager address
 * after any redirect, or the metrics the app posted to StubState. Some tests run signed out, and
 * others sign in first because the page's behavior depends on the employee's data in the stub.
 */
namespace MineVik.Web.GaldaNo.Tests.Pages;

public class PlainPagesTests : GaldaNoTestContext
{
    [Fact]
    public void Error_ShowsTheMessageOfItsAddress()
    {
        var cut = RenderApp("/error?m=Hello");

        cut.WaitForAssertion(() => Assert.Contains("Uh oh!", cut.Markup));
        Assert.Equal("Hello", cut.Find("p.text-center.mt-4").TextContent);
    }

    [Fact]
    public async Task UnknownRoute_ShowsNotFound_AndSendsTheMetric()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/no-such-page");

        cut.WaitForAssertion(() => Assert.Contains("This page has not been cleared for landing.", cut.Markup));
        // The metric's Screen is the path without its leading slash.
        cut.WaitForAssertion(() => Assert.Contains(StubState.Metrics, m => m.Action == "ViewPage" && m.Screen == "no-such-page"));
    }

    [Fact]
    public void OldSupportAddress_IsSentToItsNewPage()
    {
        // There is no wait here, so the redirect has to happen during the first render itself.
        RenderApp("/support/tickets/7");

        Assert.EndsWith("/support/questions/7", CurrentUri);
    }

    [Fact]
    public async Task DisplayMessage_ShowsTheUsersScheduledMessage()
    {
        await SignInAsync("100006");

        var cut = RenderApp("/display-message");

        cut.WaitForAssertion(() => Assert.Contains("System maintenance", cut.Markup));
    }

    [Fact]
    public async Task DisplayMessage_WithoutAScheduledMessage_GoesHome()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/display-message");

        // With no scheduled message, the page navigates to the site root.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", CurrentUri));
    }

    [Fact]
    public async Task Launch_DownloadButton_SendsTheMetric_ThenLeavesForTheStore()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/launch");

        cut.WaitForElement("#LinkButtonDownloadIos1").Click();

        cut.WaitForAssertion(() => Assert.Equal("https://apple.co/3nKvb42", CurrentUri));
        // This assertion is not wrapped in a wait, so the metric must already be in StubState by
        // the time the navigation away has happened.
        Assert.Contains(StubState.Metrics, m => m.Action == "DownloadIos" && m.Target == "download-if-ma-ios-top-button" && m.EmployeeNumber == "100001");
    }

    [Theory]
    [InlineData("100004", "/not-eligible", "no longer eligible")]
    [InlineData("100005", "/qualification", "Get qualified")]
    [InlineData("100002", "/register", "QUALIFY NOW")]
    public async Task ProgramStatus_SendsTheUserWhereTheStatusSays(string employeeNumber, string path, string text)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/");

        cut.WaitForAssertion(() => Assert.EndsWith(path, CurrentUri));
        // A second App rendered at the address it was sent to acts as a reload, so the test can
        // check the destination page's content.
        var reloaded = Render<App>();
        reloaded.WaitForAssertion(() => Assert.Contains(text, reloaded.Markup));
    }
}
