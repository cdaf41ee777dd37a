/*
 * Covers reward video pages and prize-claim links. A campaign within its dates starts the video
 * through a JavaScript call with the user's claim key. A missing key or an out-of-date campaign
 * shows the error section without that call. Claim keys are redeemed by visiting their route
 * without signing in, and the tests check the redeemed flag on the stub entries.
 */
namespace MineVik.Web.GaldaNo.Tests.Rewards;

public class PrizeTests : GaldaNoTestContext
{
    [Fact]
    public async Task Reward_InItsDates_StartsTheVideoWithTheUsersClaimKey()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/reward/thank-you-2026");

        // VerifyInvoke fails unless the function was called. Its first argument must be this
        // user's key for the campaign.
        cut.WaitForAssertion(() => Assert.Equal("TY26-AVA-7F3K", JSInterop.VerifyInvoke("idmCreate").Arguments[0]));
        cut.WaitForAssertion(() => Assert.Contains("To redeem your bonus, click the button in the video", cut.Markup));
    }

    [Theory]
    [InlineData("200001", "spring-2026", "ClaimKey is missing.")]
    [InlineData("100001", "spring-2026", "Your video is no longer available.")]
    [InlineData("100001", "summer-2030", "Please check back on")]
    public async Task Reward_WithoutAKeyOrOutsideItsDates_ShowsTheBrandedError(string employeeNumber, string campaign, string message)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp($"/reward/{campaign}");

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Find("section.error-page").TextContent));
        JSInterop.VerifyNotInvoke("idmCreate");
    }

    [Fact]
    public void PrizeClaim_ClaimsOnTheFirstVisit_AndSaysAlreadyClaimedOnTheSecond()
    {
        // No sign-in is needed: the key alone identifies the entry. The first render redeems it,
        // and a second render of the same key reports it as already claimed.
        var cut = RenderApp("/prizeclaim/PC-CONTENT-5521");
        cut.WaitForAssertion(() => Assert.Contains("Your $100 Thank You bonus is on its way!", cut.Markup));
        Assert.True(StubState.Rewards.PrizeEntries.Single(e => e.ClaimKey == "PC-CONTENT-5521").IsRedeemed);

        var second = RenderApp("/prizeclaim/PC-CONTENT-5521");

        second.WaitForAssertion(() => Assert.Contains("you have already claimed this reward", second.Markup));
    }

    [Theory]
    [InlineData("PC-EARNINGS-7730", "/my-earnings?pname=EOY+2022+Reward")]
    [InlineData("PC-GIFTCARD-3318", "https://rewards.example.com/gidget/3318")]
    public void PrizeClaim_WithoutContent_CongratulatesWithTheLink(string key, string href)
    {
        var cut = RenderApp($"/prizeclaim/{key}");

        cut.WaitForAssertion(() => Assert.Equal(href, cut.Find("a.btn-primary").GetAttribute("href")));
        Assert.Contains("Congratulations! You have claimed your 2022 Thank You Reward.", cut.Markup);
    }

    [Theory]
    [InlineData("/prizeclaim/PC-EARLY-9012", "This reward is not ready to be claimed.")]
    [InlineData("/prizeclaim/PC-EXPIRED-4409", "Unfortunately this reward has expired.")]
    [InlineData("/prizeclaim/NO-SUCH-KEY", "Details: Unknown claim key.")]
    [InlineData("/prizeclaim", "ClaimKey is missing.")]
    public void PrizeClaim_ThatCannotBeClaimed_SaysWhy(string url, string message)
    {
        var cut = RenderApp(url);

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Markup));
        // After any refused claim, no entry is redeemed except the one seeded as already claimed,
        // so a refusal never redeems anything.
        Assert.DoesNotContain(StubState.Rewards.PrizeEntries, e => e.IsRedeemed && e.ClaimKey != "PC-CLAIMED-6621");
    }
}
