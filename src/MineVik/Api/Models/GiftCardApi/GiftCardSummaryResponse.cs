/*
 * Nests three levels: the summary lists months, and each month lists named amounts alongside its
 * total. The current period uses the same month shape and starts empty, not null.
 */
namespace MineVik.Api.Models.GiftCardApi;

/// <summary>
/// The user's gift-card rewards by month, with lifetime and year-to-date totals.
/// </summary>
public class GiftCardSummaryResponse
{
    public List<GiftCardMonthSummary> GiftHistory { get; set; } = [];
    public GiftCardMonthSummary CurrentPeriodDetails { get; set; } = new();
    public decimal LifeTimeTotal { get; set; }
    public decimal YtdTotal { get; set; }
}

public class GiftCardMonthSummary
{
    public int SummaryYear { get; set; }
    public int SummaryMonth { get; set; }
    public decimal SummaryTotal { get; set; }
    public List<GiftCardSummaryDetail> SummaryDetails { get; set; } = [];
}

public class GiftCardSummaryDetail
{
    public string Name { get; set; }
    public decimal Amount { get; set; }
}
