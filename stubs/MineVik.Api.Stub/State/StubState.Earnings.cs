// My Earnings: which applications came on paper, promotions and gift-card rewards, and the month-by-month earnings computed from them.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public EarningsState MyEarnings { get; set; } = new();

    public bool IsPaper(Employee e, Application a) => MyEarnings.PaperApplicationDates.GetValueOrDefault(e.EmployeeNumber)?.Contains(a.Date) == true;

    /// <summary>The applications submitted in a month and what they earned: per tier (the n-th approval of the year pays the tier reached at n) and per promotion.</summary>
    public (List<Application> Submitted, List<TierEarnings> Tiers, List<EarningsEntry> Promotions, decimal Total) MonthEarnings(Employee e, int year, int month)
    {
        var approvedOfYear = e.Applications.Where(a => a.Status == ApplicationStatus.Approved && a.Date.Year == year).OrderBy(a => a.Date).ToList();
        var tiers = approvedOfYear.Select((a, i) => (a, tier: PerformanceTiers[TierIndex(i + 1)])).Where(x => x.a.Date.Month == month)
            .GroupBy(x => x.tier).Select(g => new TierEarnings(g.Key.PerformanceTierTypeName, g.Count(), g.Key.PaymentPerApproval, g.Count() * g.Key.PaymentPerApproval)).ToList();
        var promotions = MyEarnings.Promotions.Where(p => p.EmployeeNumber == e.EmployeeNumber && p.Date.Year == year && p.Date.Month == month).ToList();
        var total = approvedOfYear.Select((a, i) => a.Date.Month == month ? PerformanceTiers[TierIndex(i + 1)].PaymentPerApproval : 0).Sum() + promotions.Sum(p => p.Amount);
        return (e.Applications.Where(a => a.Date.Year == year && a.Date.Month == month).ToList(), tiers, promotions, total);
    }
}

public class EarningsState
{
    public Dictionary<string, List<DateTime>> PaperApplicationDates { get; set; } = [];
    public List<EarningsEntry> Promotions { get; set; } = [];
    public List<EarningsEntry> GiftCardRewards { get; set; } = [];
}

public record TierEarnings(string PerformanceTierTypeName, int ApplicationCount, decimal PaymentPerApproval, decimal TierAmount);

public record EarningsEntry(string EmployeeNumber, DateTime Date, string Name, decimal Amount);
