namespace MineVik.Web.GaldaNo.Tests.Rewards;

/// <summary>
/// The rewards pages load through several API calls: give the waits room on a busy machine.
/// </summary>
public abstract class RewardsTestContext : GaldaNoTestContext
{
    protected RewardsTestContext() => DefaultWaitTimeout = TimeSpan.FromSeconds(10);
}
