/*
 * Tests for the GaldaNo web app's content pages: each one signs in an employee, renders a route,
 * and checks the markup against values read back from the in-memory StubState that the app's API
 * calls are answered from. Expected text is mostly computed from that state, such as tiers,
 * earnings, content HTML and FAQs, rather than written into the test. Tests that change the state
 * lock the state object, as StubState's own methods lock themselves. They then trigger a refresh
 * through the app's services and wait for the rendered output to follow.
 */
using System.Text.RegularExpressions;
using MineVik.Api.Stub;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Sync;
using MineVik.Web.GaldaNo.Services.Support;

namespace MineVik.Web.GaldaNo.Tests.Content;

public class ContentTests : GaldaNoTestContext
{
    /// <summary>
    /// Collapses every whitespace run to one space and trims, so visible text compares equal
    /// regardless of markup indentation or line breaks.
    /// </summary>
    private static string Text(AngleSharp.Dom.IElement e) => Regex.Replace(e.TextContent, @"\s+", " ").Trim();

    /// <summary>
    /// Checks employee 100001's home tier widgets against numbers derived from this year's approved
    /// applications. It reads tiers[current + 1], so it needs that employee to be below the last
    /// tier.
    /// </summary>
    [Fact]
    public async Task Home_ShowsTierEarningsMilestonesBannerAndWelcome()
    {
        await SignInAsync("100001");
        var e = StubState.FindEmployee("100001")!;
        var approvals = StubState.ApprovedThisYear(e).Count;
        var tiers = StubState.PerformanceTiers;
        var current = StubState.TierIndex(e);

        var cut = RenderApp("/");

        // Waits until more than six of these elements have rendered, so the one-shot assertions
        // below run on a filled page.
        cut.WaitForAssertion(() => Assert.True(cut.FindAll(".tier-status, .tier-milestone-progress, .homepage-banner-carousel, .display-content").Count > 6));
        Assert.Contains("Check your tier", cut.Find(".display-content").TextContent);
        // The tier type name is compared with its spaces removed, and the payment is formatted N0,
        // with no decimals.
        Assert.Contains($"You're at {tiers[current].PerformanceTierTypeName.Replace(" ", "")} tier (${tiers[current].PaymentPerApproval:N0} each)", Text(cut.Find(".tier-status")));
        // Earnings pays each approval at the tier reached at its position in the year, not at the
        // current tier.
        Assert.Equal($"${StubState.Earnings(e):N0}", Text(cut.Find(".tier-earnings-total")));
        // For example, a current tier starting at 10 approvals, a next tier at 20, and 13
        // approvals give 7 to go.
        Assert.Equal($"{tiers[current + 1].MinApprovals - approvals}", Text(cut.Find(".tier-apps-approved-to-go-count")));
        var bars = cut.FindAll(".tier-milestone-progress .progress-bar").Select(b => b.GetAttribute("aria-valuenow")).ToList();
        // This is the share of the current tier's span already covered, rounded to 2 places: in
        // the same example, 100 * (13 - 10) / (20 - 10) = 30. Because it is compared as the string
        // "30", the page's aria-valuenow must use the same formatting.
        var percent = Math.Round(100.0 * (approvals - tiers[current].MinApprovals) / (tiers[current + 1].MinApprovals - tiers[current].MinApprovals), 2);
        // There is one bar per tier, in order: earlier tiers read 100, the current tier the
        // percent, and later tiers 0.
        Assert.Equal(tiers.Select((t, i) => i < current ? "100" : i == current ? $"{percent}" : "0"), bars);
        Assert.Contains("current", cut.FindAll(".tier-milestone-progress .progress-bar")[current].ClassName);
        Assert.Equal(StubState.Banners[0].AltText, cut.Find(".homepage-banner-carousel img").GetAttribute("alt"));
        // Clicking next must show the second banner, so the stub data needs at least two banners.
        cut.Find(".carousel-next").Click();
        Assert.Equal(StubState.Banners[1].AltText, cut.Find(".homepage-banner-carousel img").GetAttribute("alt"));
    }

    [Fact]
    public async Task GlobalMessage_FromTheStub_ShowsOnTop_AndRefreshes()
    {
        await SignInAsync("200001");

        var cut = RenderApp("/help");

        cut.WaitForAssertion(() => Assert.Equal(StubState.GlobalMessage!.Text, Text(cut.Find(".global-message"))));
        // GlobalMessageItem is a record, so with builds a copy where only Text changes. Changing
        // the state alone is not expected to update the page until the refresh below runs.
        lock (StubState) StubState.GlobalMessage = StubState.GlobalMessage with { Text = "Roadshow tomorrow" };
        Services.GetRequiredService<ISyncService>().TriggerRefreshGlobalMessage();
        cut.WaitForAssertion(() => Assert.Equal("Roadshow tomorrow", Text(cut.Find(".global-message"))));
    }

    [Fact]
    public async Task GlobalMessage_WhenTheApiHasNone_IsNotRead()
    {
        // The message is cleared before sign-in, so the client's first read already finds none and
        // must return null.
        lock (StubState) StubState.GlobalMessage = null;
        await SignInAsync("200001");

        Assert.Null(await Services.GetRequiredService<ISiteContentClient>().GetGlobalMessage());
    }

    /// <summary>
    /// Each route is paired with the slug whose HTML it must show.
    /// </summary>
    [Theory]
    [InlineData("/help", "help")]
    [InlineData("/c/more-benefits", "more-benefits")]
    [InlineData("/more/scripts", "more-scripts")]
    [InlineData("/more/videos", "more-videos")]
    [InlineData("/more/virtual-roadshows", "more-virtual-roadshows")]
    [InlineData("/more/benefits", "more-benefits")]
    [InlineData("/more/aviator-card-club", "more-aviator-card-club")]
    [InlineData("/my-earnings/tips-for-success", "sales-tips-faq-content")]
    [InlineData("/qualification-on-leave", "qualification-on-leave")]
    [InlineData("/roadshowtogo/technical-tips", "roadshowtogo-technicaltips")]
    [InlineData("/refer-a-friend/faq", "faq-refer-a-friend")]
    public async Task ContentPage_ShowsItsSlugsContent(string url, string slug)
    {
        await SignInAsync("100001");
        // Single throws if the slug is missing or duplicated in the stub data, failing the test
        // before anything renders.
        var html = StubState.Content.Single(c => c.HttpFriendlyName == slug).Html;

        var cut = RenderApp(url);

        // MarkupMatches compares the structure semantically, and id:ignore lets the container's id
        // be any value. The slug's HTML must be the container's whole content.
        cut.WaitForAssertion(() => cut.Find(".display-content").MarkupMatches($"<div id:ignore class=\"display-content\">{html}</div>"));
    }

    [Fact]
    public async Task UnknownSlug_ShowsTheLoadError()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/c/no-such-page");

        // An unknown slug must give the error text and no content container at all.
        cut.WaitForAssertion(() => Assert.Contains("Unable to load content.", cut.Markup));
        Assert.Empty(cut.FindAll(".display-content"));
    }

    [Fact]
    public async Task Videos_PlayIsTrackedAsAMetric()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/more/videos");
        cut.WaitForAssertion(() => cut.Find(".display-content"));
        var content = cut.FindComponent<MineVik.Web.GaldaNo.Shared.Content.DisplayContent>().Instance;

        // This runs on the renderer's dispatcher. The metric is asserted right after, without
        // waiting, so it must be recorded by the time the returned task completes.
        await cut.InvokeAsync(() => content.TrackVideoPlay("cyv-2026-intro"));

        Assert.Contains(StubState.Metrics, m => m.EmployeeNumber == "100001" && m.Action == "PlayVideo" && m.Target == "cyv-2026-intro" && m.Screen == "more-videos");
    }

    [Theory]
    [InlineData("100001", "roadshowtogo-technicaltips", "ticketingtalk-technicaltips", 1)]
    [InlineData("200001", "ticketingtalk-technicaltips", "roadshowtogo-technicaltips", 0)]
    public async Task ChannelParts_ShowOnlyForTheUsersChannel(string employeeNumber, string shown, string hidden, int referAFriendLinks)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/roadshowtogo/technical-tips");

        cut.WaitForAssertion(() => Assert.Contains(StubState.Content.Single(c => c.HttpFriendlyName == shown).Html, cut.Markup));
        Assert.DoesNotContain(StubState.Content.Single(c => c.HttpFriendlyName == hidden).Html, cut.Markup);
        Assert.Single(cut.FindAll(".display-content"));
        Assert.Equal(referAFriendLinks, cut.FindAll("nav a[href='refer-a-friend']").Count);
    }

    [Theory]
    [InlineData("100001", "Rafael Diaz", "Dana Brooks", "DFW, PHX, LAX")]
    [InlineData("200001", "Kim Nguyen", "Omar Haddad", "NC, SC")]
    public async Task Team_ListsTheChannelsTeam_MatchingManagerFirst(string employeeNumber, string first, string second, string hubs)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/more/team");

        // Only the first card, the manager matching the signed-in employee, carries is-match. The
        // hubs are checked in the first strong element on the page.
        cut.WaitForAssertion(() => Assert.Equal([first, second], cut.FindAll(".team-wrapper h4").Select(h => h.TextContent)));
        Assert.Contains("is-match", cut.FindAll(".team-wrapper")[0].ClassName);
        Assert.DoesNotContain("is-match", cut.FindAll(".team-wrapper")[1].ClassName);
        Assert.Contains(hubs, cut.Find(".team-wrapper strong").TextContent);
    }

    [Fact]
    public async Task Team_ManagerWithTwoEmailAddresses_IsScheduledThroughTheFirst()
    {
        // A second address is added before sign-in, so the page loads a manager with two
        // addresses.
        StubState.TeamAndFaqs.FieldSalesManagers.Single(m => m.LastName == "Nguyen").EmailAddresses.Add("kim.n@example.org");
        await SignInAsync("200001");

        var cut = RenderApp("/more/team");

        // The link must still use the first address, URL-escaped, with @ as %40.
        cut.WaitForAssertion(() => Assert.Equal("vrs?femEmailAddress=kim.nguyen%40example.com", cut.Find(".team-wrapper a").GetAttribute("href")));
    }

    [Fact]
    public async Task Scripts_ShowTheMaterialsAndToolsFaqs()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/more/scripts");

        // The accordion titles must equal the CommonQuestions texts, in the same order.
        cut.WaitForAssertion(() => Assert.Equal(StubState.TeamAndFaqs.CommonQuestions.Select(q => q.Text), cut.FindAll(".accordion-wrapper .accordion-title").Select(b => b.TextContent)));
    }

    [Theory]
    [InlineData("100001", true)]
    [InlineData("200001", false)]
    public async Task MoreLayout_OffersApplicationOrderingToInflightOnly(string employeeNumber, bool offered)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/more");

        // The team link shows that the layout has rendered before the order-form link's presence
        // is checked.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("a[href='more/team']")));
        Assert.Equal(offered, cut.FindAll("a[href='more/application-order/form']").Any());
    }

    [Fact]
    public async Task RewardsTile_HasTheRedDot_ExactlyWhileAGiftCardIsUnclaimed()
    {
        await SignInAsync("200001");
        var cut = RenderApp("/more");
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("a[href='more/rewards']")));
        Assert.Empty(cut.FindAll("a[href='more/rewards'] sup"));

        // A new card with no RedeemedOn and a RedeemByDate a month ahead.
        var card = new GiftCard { Id = Guid.NewGuid(), EmployeeNumber = "200001", CardAmount = 20, RedeemByDate = DateTime.UtcNow.AddMonths(1) };
        lock (StubState) StubState.GiftCards.Add(card);
        // The page is expected to keep the old count until this refresh is triggered, both after
        // adding the card and after redeeming it.
        await Services.GetRequiredService<IRewardService>().TriggerRefreshUnclaimedGiftCardCount();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("a[href='more/rewards'] sup")));

        lock (StubState) card.RedeemedOn = DateTime.UtcNow;
        await Services.GetRequiredService<IRewardService>().TriggerRefreshUnclaimedGiftCardCount();
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("a[href='more/rewards'] sup")));
    }
}
