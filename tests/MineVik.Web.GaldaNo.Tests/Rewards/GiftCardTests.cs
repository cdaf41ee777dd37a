/*
 * Covers the rewards area. It checks the panel chosen by each employee's spin status, the wallet
 * of unclaimed cards, and claiming a card by picking a vendor. It also covers removing a claimed
 * card behind a confirmation modal. Tests change the shared stub state under a lock before or
 * during rendering, then check both the markup and the stub's gift-card list.
 */
namespace MineVik.Web.GaldaNo.Tests.Rewards;

public class GiftCardTests : GaldaNoTestContext
{
    /// <summary>
    /// These fixed ids match seeded stub cards: two unclaimed cards and one claimed card, as their
    /// names say.
    /// </summary>
    private static readonly Guid Unclaimed50 = Guid.Parse("3f2b6c1e-8a4d-4d7e-9c11-2a5b7e9d0a01");
    private static readonly Guid Unclaimed100 = Guid.Parse("7c9e2a44-1b3f-4a8e-b6d2-5e8f0c3a9b02");
    private static readonly Guid Claimed25 = Guid.Parse("b1d4e7f0-2c5a-4f8b-a3e6-9d0c1b2a3c03");
    /// <summary>
    /// The tests search for this colour in raw markup. They treat its presence as the
    /// unclaimed-card marker, shown in the wallet with two unclaimed cards and gone once none is
    /// left.
    /// </summary>
    private const string RedDot = "#E91616";

    [Theory]
    [InlineData("100001", "When you have earned a spin at the wheel")]
    [InlineData("100006", "Although you're qualified")]
    [InlineData("200002", "No spin at the wheel while you are on leave")]
    public async Task Rewards_ShowsThePanelOfTheSpinStatus(string employeeNumber, string text)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/more/rewards");

        cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup));
    }

    [Fact]
    public async Task Rewards_TicketNoSpinQualified_LinksChooseGiftCardToTheWallet()
    {
        await SignInAsync("200001");
        // The status is changed before rendering. The page therefore shows the no-spin panel, with
        // no choose-card link and a single wallet link.
        lock (StubState) StubState.SpinCampaignStatuses.Single(s => s.EmployeeNumber == "200001").Status = MineVik.Api.Stub.SpinStatus.NoSpinQualified;

        var cut = RenderApp("/more/rewards");

        cut.WaitForAssertion(() => Assert.Contains("Visit RoadshowToGo", cut.Markup));
        Assert.Empty(cut.FindAll("a[href='more/rewards/choose-your-giftcard']"));
        Assert.Single(cut.FindAll("a[href='more/rewards/wallet']"));
    }

    [Fact]
    public async Task Wallet_ListsTheUnclaimedCards()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/more/rewards/wallet");

        // The prefix selector counts only links that carry a card id, one per unclaimed card. The
        // assertions below confirm that an already-claimed campaign's card is not listed.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("a[href^='more/rewards/choose-your-giftcard/']").Count));
        Assert.Contains("Platinum Aviator Bonus", cut.Markup);
        Assert.DoesNotContain("Summer Sprint", cut.Markup);
        cut.WaitForAssertion(() => Assert.Contains(RedDot, cut.Markup));
    }

    [Fact]
    public async Task ChoosingAVendor_ClaimsTheCard_AndTheRedDotGoesWhenNoneIsLeft()
    {
        await SignInAsync("100001");
        // The other unclaimed card is marked redeemed first. Claiming this one then leaves none
        // unclaimed, so the marker must disappear at the end.
        lock (StubState) StubState.GiftCards.Single(g => g.Id == Unclaimed100).RedeemedOn = DateTime.UtcNow;

        var cut = RenderApp($"/more/rewards/choose-your-giftcard/{Unclaimed50}");
        // The second vendor is picked by index, and the primary button is clicked once it is no
        // longer disabled. The route then moves to the card's detail page, and the stub card takes
        // that vendor's type and a number shown as its code.
        cut.WaitForAssertion(() => cut.FindAll("button.btn-select-vendor")[1].Click());
        cut.WaitForAssertion(() => cut.Find("button.btn-primary:not(.disabled)").Click());

        cut.WaitForAssertion(() => Assert.EndsWith($"/more/rewards/your-giftcards/{Unclaimed50}", CurrentUri));
        var card = StubState.GiftCards.Single(g => g.Id == Unclaimed50);
        Assert.Equal("Target", card.CardType);
        cut.WaitForAssertion(() => Assert.Contains($"Code: {card.CardNumber}", cut.Markup));
        Assert.Contains("Target Gift Card", cut.Markup);
        cut.WaitForAssertion(() => Assert.DoesNotContain(RedDot, cut.Markup));
    }

    [Theory]
    [InlineData("b1d4e7f0-2c5a-4f8b-a3e6-9d0c1b2a3c03")]
    [InlineData("00000000-0000-0000-0000-000000000001")]
    public async Task ChooseGiftCard_ForACardThatIsNotUnclaimed_SaysThereIsNoneToChoose(string id)
    {
        await SignInAsync("100001");

        var cut = RenderApp($"/more/rewards/choose-your-giftcard/{id}");

        cut.WaitForAssertion(() => Assert.Contains("any new gift cards to choose from", cut.Markup));
        Assert.Empty(cut.FindAll("button.btn-select-vendor"));
    }

    [Fact]
    public async Task DeletingACard_AsksForConfirmation_CancelKeepsIt_ConfirmRemovesIt()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/more/rewards/your-giftcards");

        // The plain button opens the confirmation modal. Cancel closes it, the card number stays
        // on the page and the card stays in the stub.
        cut.WaitForAssertion(() => cut.Find("button.btn-plain").Click());
        cut.WaitForAssertion(() => Assert.Contains("Are you sure you want to remove this card?", cut.Markup));
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Trim() == "Cancel").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".blazored-modal")));
        Assert.Contains("6006491234560001", cut.Markup);
        Assert.Contains(StubState.GiftCards, g => g.Id == Claimed25);

        cut.Find("button.btn-plain").Click();
        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Trim() == "Remove").Click());

        cut.WaitForAssertion(() => Assert.DoesNotContain("6006491234560001", cut.Markup));
        Assert.Empty(cut.FindAll(".blazored-modal"));
        Assert.DoesNotContain(StubState.GiftCards, g => g.Id == Claimed25);
    }

    [Fact]
    public async Task DeletingACardThatIsAlreadyGone_ShowsTheFailure()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/more/rewards/your-giftcards");
        cut.WaitForAssertion(() => cut.Find("button.btn-plain").Click());
        // The card is removed from the stub after the modal opens but before Remove is clicked.
        // The delete call therefore fails and the page shows the failure text.
        lock (StubState) StubState.GiftCards.RemoveAll(g => g.Id == Claimed25);

        cut.WaitForAssertion(() => cut.FindAll(".blazored-modal button").Single(b => b.TextContent.Trim() == "Remove").Click());

        cut.WaitForAssertion(() => Assert.Contains("Failed to delete Giftcard.", cut.Markup));
    }
}
