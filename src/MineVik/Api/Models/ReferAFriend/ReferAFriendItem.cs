/*
 * The refer-a-friend data: a banned flag and current and historical referrals, each with the
 * employee, progress texts and an eligibility flag.
 */
namespace MineVik.Api.Models.ReferAFriend;

public class ReferAFriendItem
{
    public bool IsBanned { get; set; }

    /// <summary>
    /// Both lists start empty rather than null.
    /// </summary>
    public IEnumerable<ReferralItem> CurrentReferrals { get; set; } = [];

    public IEnumerable<ReferralItem> HistoricalReferrals { get; set; } = [];
}

public class ReferralItem
{
    public string EmployeeNumber { get; set; }

    public string EmployeeName { get; set; }

    public string ProgressContainer { get; set; }

    public string RemainingText { get; set; }

    public bool IsEligible { get; set; }
}
