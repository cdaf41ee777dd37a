/*
 * Tests the support pages, from asking a question to the list, detail, reply, rating and article
 * views, plus the error routes. Tickets come either from the rendered form or straight from
 * ISupportTicketClient through AskAsync. The client posts with the signed-in user's token, so a
 * sign-in must come first. Expected ids and counts rest on the stub's starting tickets: four
 * exist, and the next id is 1005.
 */
using Microsoft.AspNetCore.Components.Forms;
using MineVik.Api.Models.SupportTicket;
using MineVik.Extensions;
using MineVik.Services.HttpClients.Abstract;

namespace MineVik.Web.GaldaNo.Tests.Pages.Support;

public class SupportTests : GaldaNoTestContext
{
    private ISupportTicketClient Client => Services.GetRequiredService<ISupportTicketClient>();

    /// <summary>
    /// Posts with no attachments and returns the new ticket id.
    /// </summary>
    private async Task<long> AskAsync(string description) =>
        (await Client.PostSupportTicketAsync(new CreateTicketSubmission { QuestionCategory = "My Account", Description = description }, [])).Data.Id;

    private async Task<IRenderedComponent<App>> OpenFormAsync()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/support/questions/new");
        cut.WaitForAssertion(() => cut.Find("#QuestionCategory"));
        return cut;
    }

    [Fact]
    public async Task AskingAQuestion_WithTwoAttachments_ShowsTheToast_AndOpensIt()
    {
        var cut = await OpenFormAsync();
        cut.Find("#QuestionCategory").Change("Payments");
        // The subcategory choice appears only after a category is picked, so the change is retried
        // until it exists.
        cut.WaitForAssertion(() => cut.Find("#QuestionSubcategory").Change("Tax forms"));
        cut.Find("#Description").Change("Where is my 1099?");
        // The sizes come from the text lengths, 5 and 11 bytes, which the page shows as "a.txt (5
        // B)".
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("hello", "a.txt"), InputFileContent.CreateFromText("hello world", "b.txt"));

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/support/questions/1005", CurrentUri));
        cut.WaitForAssertion(() => Assert.Contains("Question submitted successfully!", cut.Markup));
        cut.WaitForAssertion(() => Assert.Equal(["a.txt (5 B)", "b.txt (11 B)"], cut.FindAll(".support-attachment").Select(x => x.TextContent)));
        var ticket = StubState.Support.Tickets.Single(t => t.Id == 1005);
        // The stored category joins the category and subcategory with " - ".
        Assert.Equal(("100001", "Payments - Tax forms", "Where is my 1099?"), (ticket.EmployeeNumber, ticket.Category, ticket.Description));
    }

    [Fact]
    public async Task EmptyDescription_ShowsTheValidationMessage_AndSendsNothing()
    {
        var cut = await OpenFormAsync();

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Please enter a description.", cut.Find(".validation-message").TextContent));
        // The count is still the starting four, so nothing was posted.
        Assert.Equal(4, StubState.Support.Tickets.Count);
    }

    [Fact]
    public async Task FourAttachments_AreRefused()
    {
        var cut = await OpenFormAsync();

        // Four files exceed the three-attachment limit, and none of them are added.
        cut.FindComponent<InputFile>().UploadFiles(Enumerable.Range(1, 4).Select(i => InputFileContent.CreateFromText("x", $"{i}.txt")).ToArray());

        cut.WaitForAssertion(() => Assert.Contains("Attachments not added. Please upload no more than 3 attachments.", cut.Markup));
    }

    [Fact]
    public async Task ChoosingACategory_SuggestsItsArticles()
    {
        var cut = await OpenFormAsync();

        cut.Find("#QuestionCategory").Change("Payments");

        cut.WaitForAssertion(() => Assert.Equal("support/categories/502/articles/9003", cut.Find("a[target=_blank]").GetAttribute("href")));
        Assert.Contains("When payments are sent", cut.Markup);
    }

    [Fact]
    public async Task List_ShowsTheNewQuestion_AsReceived_WithItsDate()
    {
        await SignInAsync("100001");
        var id = await AskAsync("New hub?");

        var cut = RenderApp("/support/questions");

        cut.WaitForAssertion(() => Assert.Contains($"#{id}", cut.Find(".support-card").TextContent));
        var card = cut.Find(".support-card").TextContent;
        Assert.Contains("Received", card);
        // The page shows the date in local time as MM-dd-yyyy, so the expected value is converted
        // from UTC the same way.
        Assert.Contains(DateTime.UtcNow.ConvertFromUtc(TimeZoneInfo.Local).ToString("MM-dd-yyyy"), card);
    }

    [Fact]
    public async Task Reply_AppearsInTheMessageLog_AndMovesTheTracker()
    {
        await SignInAsync("100001");
        var id = await AskAsync("Please change my phone.");
        var cut = RenderApp($"/support/questions/{id}");
        // A new ticket starts at Received, and the reply below should move the tracker to In
        // Progress.
        cut.WaitForAssertion(() => Assert.Equal("Received", cut.Find(".milestone-progress-circle.current").TextContent));

        cut.Find("textarea").Change("It is 817-555-0100.");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("It is 817-555-0100.", cut.FindAll(".support-ticket-detail-message-log-entry").Last().TextContent));
        Assert.Equal("In Progress", cut.Find(".milestone-progress-circle.current").TextContent);
    }

    [Fact]
    public async Task MessageLog_ShowsTheSendersName_AsWritten()
    {
        var ticket = StubState.Support.Tickets.Single(t => t.Id == 1001);
        // The with-expression replaces the entry. Angle brackets only survive in TextContent if
        // the page renders the name as text rather than markup.
        ticket.Conversations[0] = ticket.Conversations[0] with { From = "Support <Help Desk>" };
        await SignInAsync("100001");

        var cut = RenderApp("/support/questions/1001");

        cut.WaitForAssertion(() => Assert.Equal("Support <Help Desk>", cut.FindAll(".support-ticket-detail-message-log-entry p.fw-bold")[1].TextContent));
    }

    [Fact]
    public async Task Rating_ThanksTheUser_AndIsNotOfferedAgain()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/support/questions/1002");
        cut.WaitForAssertion(() => cut.Find(".support-satisfaction-rating-button-icon"));

        // Clicks the page's last button.btn, which records a rating of 3, as the stub value
        // checked below shows.
        cut.WaitForAssertion(() => cut.FindAll("button.btn").Last().Click());

        cut.WaitForAssertion(() => Assert.Contains("Thank you for rating us!", cut.Markup));
        Assert.Empty(cut.FindAll(".support-satisfaction-rating-button-icon"));
        Assert.Equal(3, StubState.Support.Tickets.Single(t => t.Id == 1002).Rating);
        // A fresh render reads the rating back from the stub, so the buttons stay hidden after a
        // reload too.
        var again = RenderApp("/support/questions/1002");
        again.WaitForAssertion(() => Assert.Contains("Message Log", again.Markup));
        Assert.Empty(again.FindAll(".support-satisfaction-rating-button-icon"));
    }

    [Fact]
    public async Task AnsweredQuestion_ShowsTheUnreadDot_UntilOpened()
    {
        await SignInAsync("100001");
        var list = RenderApp("/support/questions");
        // Exactly one question is unread, and its link asks the detail page to scroll to the last
        // reply.
        list.WaitForAssertion(() => Assert.Single(list.FindAll("h4 sup")));
        Assert.Equal("support/questions/1001?scrollToLastReply=true", list.Find(".support-card a").GetAttribute("href"));

        var detail = RenderApp("/support/questions/1001");

        detail.WaitForAssertion(() => Assert.Contains("Message Log", detail.Markup));
        detail.WaitForAssertion(() => Assert.Empty(detail.FindAll("h4 sup")));
        // Opening the detail page marks the ticket read in the stub, not just in the page.
        Assert.False(StubState.Support.Tickets.Single(t => t.Id == 1001).IsUnread);
    }

    [Fact]
    public async Task DigitalGiftCardArticles_LandsOnTheFolder_AndAnArticleOpens()
    {
        await SignInAsync("200001");
        var cut = RenderApp("/digital-giftcard-articles");
        cut.WaitForAssertion(() => Assert.EndsWith("/support/categories/501", CurrentUri));
        // Folder 501 lists two articles, and the first link is opened as its own page below.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("a[href^='support/categories/501/articles/']").Count));

        var article = RenderApp(cut.Find("a[href^='support/categories/501/articles/']").GetAttribute("href")!);

        article.WaitForAssertion(() => Assert.Contains("How to claim your digital gift card", article.Find("h3").TextContent));
        Assert.Contains("choose a vendor", article.Find(".support-article").TextContent);
    }

    [Fact]
    public async Task AnotherEmployeesOrAMissingQuestion_LeadsToTheErrorPage()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/support/questions/1003");

        // Ticket 1003 is not one of employee 100001's questions, so loading it sends the app to
        // the error route with the percent-encoded message.
        cut.WaitForAssertion(() => Assert.Contains("error?m=Failed%20to%20load%20support%20question%201003.", CurrentUri));
    }

    [Fact]
    public async Task QuestionList_ThatFailsToLoad_ShowsTheMessage()
    {
        await SignInAsync("100001");
        // The tokens are cleared after sign-in, so the app still sees a session but the list
        // request is refused.
        StubState.Tokens.Clear();

        var cut = RenderApp("/support/questions");

        cut.WaitForAssertion(() => Assert.Equal("Failed to load questions.", cut.Find(".show-error").TextContent));
    }
}
