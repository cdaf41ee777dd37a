/*
 * The earnings reply: current-period counters and totals, this period's tier and promotion lines,
 * and past payments, each broken into named amounts. Nested objects and lists start empty rather
 * than null.
 */
namespace MineVik.Api.Models;

/// <summary>
/// The signed-in user's earnings: the current period, this year's approvals and the compensation history.
/// </summary>
public class MapItem
{
    /// <summary>
    /// The period counted and the period it is paid in are kept as separate year and month pairs.
    /// </summary>
    public int CurrentPeriodYear { get; set; }
    public int CurrentPeriodMonth { get; set; }
    public int CurrentPeriodPaymentYear { get; set; }
    public int CurrentPeriodPaymentMonth { get; set; }
    public decimal CurrentPeriodTotal { get; set; }
    /// <summary>
    /// Submitted and approved counts each come as a total and two channel counts, web and
    /// phone/paper/other; nothing here checks that the parts add up.
    /// </summary>
    public int CurrentPeriodSubmitted { get; set; }
    public int CurrentPeriodSubmittedWeb { get; set; }
    public int CurrentPeriodSubmittedPhonePaperOther { get; set; }
    public int CurrentPeriodApproved { get; set; }
    public int CurrentPeriodApprovedWeb { get; set; }
    public int CurrentPeriodApprovedPhonePaperOther { get; set; }
    public int PendingApplications { get; set; }
    public int YearToDateApproved { get; set; }
    /// <summary>
    /// Tier lines carry the count, pay per approval and amount as separate values; nothing here
    /// computes one from the others.
    /// </summary>
    public List<MapApplicationTierItem> CurrentApplicationTierItems { get; set; } = [];
    public List<MapPromotionItem> CurrentPromotionItems { get; set; } = [];
    public decimal LifeTimeCompensationTotal { get; set; }
    public MapCompensationHistoryItem PreviousCompensation { get; set; } = new();
    public List<MapCompensationHistoryItem> CompensationHistory { get; set; } = [];
}

public class MapApplicationTierItem
{
    public string PerformanceTierTypeName { get; set; }
    public int ApplicationCount { get; set; }
    public decimal PaymentPerApproval { get; set; }
    public decimal TierAmount { get; set; }
}

public class MapPromotionItem
{
    public string PromotionName { get; set; }
    public decimal PromotionAmount { get; set; }
}

public class MapCompensationHistoryItem
{
    public int PaymentYear { get; set; }
    public int PaymentMonth { get; set; }
    public int ApplicationsSubmitted { get; set; }
    public decimal Total { get; set; }
    public List<MapCompensationItem> CompensationItems { get; set; } = [];
}

public class MapCompensationItem
{
    public string Name { get; set; }
    public decimal Amount { get; set; }
}
