/*
 * Renders the performance tier gauge with bUnit and checks the progress percentage it reports
 * through aria-valuenow, along with the approved count it shows.
 */
using MineVik.Web.GaldaNo.Shared.PerformanceTier;

namespace MineVik.Web.GaldaNo.Tests.Shared;

public class PerformanceTierGaugeTests : BunitContext
{
    [Fact]
    public void Gauge_ShowsShareOfTheWayToTheNextTier()
    {
        var cut = Render<PerformanceTierGauge>(p => p
            .Add(x => x.CurrentApplicationsApproved, 15)
            .Add(x => x.CurrentTierMinApplicationsApproved, 10)
            .Add(x => x.NextTierMinApplicationsApproved, 30));

        // 15 is a quarter of the way from 10 to 30, so the expected value is 25.
        Assert.Equal("25", cut.Find(".performance-gauge").GetAttribute("aria-valuenow"));
        Assert.Contains("15", cut.Find(".tier-apps-approved-count").TextContent);
    }

    [Fact]
    public void Gauge_IsFullAtTheTopTier()
    {
        var cut = Render<PerformanceTierGauge>(p => p
            .Add(x => x.CurrentApplicationsApproved, 80)
            .Add(x => x.NextTierMinApplicationsApproved, -1));

        Assert.Equal("100", cut.Find(".performance-gauge").GetAttribute("aria-valuenow"));
    }
}
