/*
 * Covers the roadshow schedule and its to-go pages. The schedule lists days and events for the
 * chosen hub. Buttons on each event add or remove a calendar sign-up, which is stored in the stub
 * and survives a reload. Ticket users are sent home from the schedule pages. The to-go pages show
 * content by channel and show the booking widget only when the stub says the service is up.
 */
using MineVik.Api.Stub;

namespace MineVik.Web.GaldaNo.Tests.Roadshows;

public class RoadshowTests : GaldaNoTestContext
{
    /// <summary>
    /// Builds a deterministic GUID whose last group is n padded to twelve digits, so it can name
    /// seeded events by number.
    /// </summary>
    private static Guid EventId(int n) => Guid.Parse($"00000000-0000-4000-8000-{n:D12}");

    /// <summary>
    /// Renders the schedule and selects the hub. The retry waits until the select exists, because
    /// it appears only after hubs load.
    /// </summary>
    private IRenderedComponent<App> RenderScheduleOfHub(string hub)
    {
        var cut = RenderApp("/roadshow-schedule");
        cut.WaitForAssertion(() => cut.Find("select").Change(hub));
        return cut;
    }

    /// <summary>
    /// Collects the button texts of the events listed after the day rows, in page order, so one
    /// index refers to one event.
    /// </summary>
    private static string[] ActionTexts(IRenderedComponent<App> cut) => cut.FindAll(".roadshowschedule-day-row + div button").Select(b => b.TextContent).ToArray();

    [Fact]
    public async Task Schedule_ListsTheDaysAndEventsOfTheChosenHub()
    {
        await SignInAsync("100001");
        var cut = RenderApp("/roadshow-schedule");

        // Before any choice the first hub's schedule is shown, with a single day.
        cut.WaitForAssertion(() => Assert.Equal("January 14 | Thursday", cut.Find(".roadshowschedule-day-row").TextContent));
        cut.Find("select").Change("DFW");

        // The chosen hub has two days and three events, two on the first day and one on the
        // second, each with its own time range.
        cut.WaitForAssertion(() => Assert.Equal(["January 12 | Tuesday", "January 19 | Tuesday"], cut.FindAll(".roadshowschedule-day-row").Select(d => d.TextContent)));
        Assert.Equal(["0900 - 1300", "1400 - 1800", "1000 - 1400"], cut.FindAll(".roadshowschedule-time-range").Select(p => p.TextContent));
        Assert.Contains("Location: Terminal D, Crew Lounge", cut.Markup);
    }

    [Fact]
    public async Task Schedule_HubWithoutEvents_SaysSo()
    {
        await SignInAsync("100001");
        var cut = RenderScheduleOfHub("PHX");

        cut.WaitForAssertion(() => Assert.Contains("There are no events scheduled at this time.", cut.Markup));
    }

    [Fact]
    public async Task Schedule_WithoutHubs_SaysThereAreNoEvents()
    {
        // Clearing hubs before sign-in leaves the page with no hub to show, and it reports that no
        // events are scheduled.
        StubState.Roadshows.Hubs.Clear();
        await SignInAsync("100001");

        var cut = RenderApp("/roadshow-schedule");

        cut.WaitForAssertion(() => Assert.Contains("There are no events scheduled at this time.", cut.Markup));
    }

    [Fact]
    public async Task SigningUp_MarksTheEvent_RemovingUndoesIt_AndBothLastAcrossAReload()
    {
        await SignInAsync("100001");
        var cut = RenderScheduleOfHub("DFW");
        // The third event starts signed up, which the sign-up assert below relies on.
        cut.WaitForAssertion(() => Assert.Equal(["ADD TO CALENDAR", "ADD TO CALENDAR", "REMOVE FROM CALENDAR"], ActionTexts(cut)));

        cut.WaitForAssertion(() => cut.FindAll(".roadshowschedule-day-row + div button")[0].Click());
        cut.WaitForAssertion(() => Assert.Equal("REMOVE FROM CALENDAR", ActionTexts(cut)[0]));
        cut.WaitForAssertion(() => cut.FindAll(".roadshowschedule-day-row + div button")[2].Click());
        cut.WaitForAssertion(() => Assert.Equal("ADD TO CALENDAR", ActionTexts(cut)[2]));

        // Adding the first event and removing the third leaves exactly one sign-up, for event 1.
        Assert.Equal([new RoadshowSignUp("100001", EventId(1))], StubState.Roadshows.SignUps);
        var reloaded = RenderScheduleOfHub("DFW");
        reloaded.WaitForAssertion(() => Assert.Equal(["REMOVE FROM CALENDAR", "ADD TO CALENDAR", "ADD TO CALENDAR"], ActionTexts(reloaded)));
    }

    [Fact]
    public async Task SignUp_RefusedByTheApi_ShowsTheError()
    {
        await SignInAsync("100001");
        var cut = RenderScheduleOfHub("DFW");
        cut.WaitForAssertion(() => Assert.Equal(3, ActionTexts(cut).Length));
        // The event is deleted from the stub after the list is shown, so the add call fails and
        // the error appears under the list.
        StubState.Roadshows.Events.RemoveAll(e => e.RoadShowEventId == EventId(1));

        cut.WaitForAssertion(() => cut.FindAll(".roadshowschedule-day-row + div button")[0].Click());

        cut.WaitForAssertion(() => Assert.Contains("Failed to add event to calendar.", cut.Find("p.text-danger").TextContent));
    }

    [Theory]
    [InlineData("/roadshow-schedule")]
    [InlineData("/roadshowtogo/schedule")]
    public async Task TicketUser_IsSentHome(string url)
    {
        await SignInAsync("200001");

        var cut = RenderApp(url);

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", CurrentUri));
    }

    [Fact]
    public async Task RoadshowToGo_ShowsInFlightTheLandingContent()
    {
        await SignInAsync("100001");

        var cut = RenderApp("/roadshowtogo");

        cut.WaitForAssertion(() => Assert.Contains("Book a one-on-one video session", cut.Markup));
        Assert.DoesNotContain("RESERVE YOUR SEAT", cut.Markup);
    }

    [Fact]
    public async Task RoadshowToGo_ShowsTicketThePageWithTheirEmail()
    {
        await SignInAsync("200001");

        var cut = RenderApp("/roadshowtogo");

        cut.WaitForAssertion(() => Assert.Contains("tom.baker@example.com", cut.Markup));
        Assert.DoesNotContain("Book a one-on-one video session", cut.Markup);
    }

    [Theory]
    [InlineData(true, "Pick a time that works for you")]
    [InlineData(false, "Booking is unavailable right now")]
    public async Task RoadshowToGoSchedule_ShowsTheBookingStandIn_OnlyWhenTheServiceIsUp(bool isUp, string content)
    {
        // The flag is set before rendering, because the page reads the service state when it
        // loads.
        StubState.Roadshows.IsSimplyBookMeUp = isUp;
        await SignInAsync("100001");

        var cut = RenderApp("/roadshowtogo/schedule");

        cut.WaitForAssertion(() => Assert.Contains(content, cut.Markup));
        // Exactly one widget is present when the service is up, and none when it is down.
        Assert.Equal(isUp, cut.FindAll(".simplybookme-widget").Count == 1);
    }
}
