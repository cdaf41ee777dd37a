// Performance tiers and the approvals and earnings computed from an employee's applications.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public List<PerformanceTierItem> PerformanceTiers { get; set; } = [];

    public static List<Application> ApprovedThisYear(Employee e) =>
        e.Applications.Where(a => a.Status == ApplicationStatus.Approved && a.Date.Year == DateTime.UtcNow.Year).OrderBy(a => a.Date).ToList();

    public int TierIndex(int approvals) =>
        PerformanceTiers.FindIndex(t => approvals >= t.MinApprovals && (t.MaxApprovals < 0 || approvals <= t.MaxApprovals));

    public int TierIndex(Employee e) => TierIndex(ApprovedThisYear(e).Count);

    public decimal Earnings(Employee e) =>
        Enumerable.Range(1, ApprovedThisYear(e).Count).Sum(n => PerformanceTiers[TierIndex(n)].PaymentPerApproval);
}

public record PerformanceTierItem(string PerformanceTierTypeFriendlyName, string PerformanceTierTypeName, int MinApprovals, int MaxApprovals, decimal PaymentPerApproval);
