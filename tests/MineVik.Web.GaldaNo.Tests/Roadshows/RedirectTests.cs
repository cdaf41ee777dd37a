/*
 * Covers pages that only navigate elsewhere. These include manager event links, channel app
 * downloads, stored site-event targets and pages that send users home. WaitForUri retries until
 * the navigation manager's current address equals the expected one. When no target is found, the
 * error text is checked instead. The last test renders the hub leaderboard component directly with
 * a cascading user-info task.
 */
using Microsoft.AspNetCore.Components;
using MineVik.Api.Models;
using MineVik.Web.GaldaNo.Pages.Microsites._2024;

namespace MineVik.Web.GaldaNo.Tests.Roadshows;

public class RedirectTests : GaldaNoTestContext
{
    /// <summary>
    /// Retries the assertion until the navigation matches, since the redirect happens after
    /// asynchronous loads.
    /// </summary>
    private void WaitForUri(IRenderedComponent<App> cut, string uri) => cut.WaitForAssertion(() => Assert.Equal(uri, CurrentUri));

    [Theory]
    [InlineData("/vrs", "https://events.example/roadshow/rafael-diaz?email=ava.flores%40example.com&employee=100001")]
    [InlineData("/vrs?femEmailAddress=kim.nguyen%40example.com&vrReturnUrl=%2Froadshowtogo",
        "https://events.example/roadshow/kim-nguyen?email=ava.flores%40example.com&employee=100001&returnUrl=%2Froadshowtogo")]
    public async Task Vrs_LeavesForTheManagersEventLink(string url, string target)
    {
        await SignInAsync("100001");

        WaitForUri(RenderApp(url), target);
    }

    [Fact]
    public async Task Vrs_UnknownManager_ShowsTheError()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/vrs?femEmailAddress=nobody%40example.com");

        // An address with no event portal leaves the page in place and shows the error instead of
        // navigating.
        cut.WaitForAssertion(() => Assert.Equal("No event portal was found for this manager.", cut.Find(".show-error").TextContent));
    }

    [Theory]
    [InlineData("100001", "https://apps.example/galdano/inflight")]
    [InlineData("200001", "https://apps.example/galdano/ticket")]
    public async Task MobileAppDownload_LeavesForTheChannelsAppLink(string employeeNumber, string target)
    {
        await SignInAsync(employeeNumber);

        WaitForUri(RenderApp("/mobile-app-download"), target);
    }

    [Fact]
    public async Task MobileAppDownload_WithoutALink_StopsTheSpinnerAndShowsTheError()
    {
        // The link for this employee's channel is removed before sign-in, so the page has nothing
        // to navigate to and shows its error.
        StubState.Roadshows.MobileAppLinks.Remove("InFlight");
        await SignInAsync("100001");

        var cut = RenderApp("/mobile-app-download");

        cut.WaitForAssertion(() => Assert.Equal("No mobile app is available for your channel.", cut.Find(".show-error").TextContent));
    }

    [Fact]
    public void SiteEvent_LeavesForItsStoredTarget_WithoutSignIn()
    {
        // No sign-in is needed: the key in the route alone picks the stored target.
        WaitForUri(RenderApp("/aa/spring-kickoff"), "https://events.example/spring-kickoff");
    }

    [Fact]
    public void SiteEvent_UnknownKey_ShowsTheErrorPage()
    {
        var cut = RenderApp("/aa/nope");

        cut.WaitForAssertion(() => Assert.Contains("Failed to fetch redirect destination [SE100].", cut.Markup));
        // An unknown key sends the app to the error route, with the message carried in the query.
        Assert.Contains("/error?m=", CurrentUri);
    }

    [Fact]
    public async Task PlayAppX_ReturnsHome()
    {
        await SignInAsync("100001");

        WaitForUri(RenderApp("/playappx"), "http://localhost/");
    }

    [Fact]
    public async Task SpreadYourWings_SendsATicketUserHome_NotToTheInFlightTerms()
    {
        await SignInAsync("200001");

        var cut = RenderApp("/m/spread-your-wings-2023");

        WaitForUri(cut, "http://localhost/");
        Assert.Equal("http://localhost/", CurrentUri);
    }

    [Fact]
    public async Task StationToStation_RanksTheHubs()
    {
        await SignInAsync("200001");

        // Renders the component on its own rather than through a route. It supplies the cascading
        // user-info task with the Ticket channel, which the component reads to choose its data.
        var cut = Render<StationToStation>(p => p.AddCascadingValue(Task.FromResult(new MyInfoItem { ChannelName = "Ticket" })));

        // The hubs are listed by score, highest first (11, 2, 0), and the heading congratulates
        // the leading hub.
        cut.WaitForAssertion(() => Assert.Equal(["CLT", "PHL", "DCA"], cut.FindAll("ol.leaderboard-list li").Select(li => li.TextContent)));
        Assert.Equal(["11", "2", "0"], cut.FindAll("ul.leaderboard-list li").Select(li => li.TextContent));
        Assert.Contains("CONGRATULATIONS CLT ON YOUR WELL-DESERVED VICTORY!", cut.Find("h3").TextContent);
    }
}
