/*
 * A pay tier: display and internal names, the approval count range, and the amount paid per
 * approval.
 */
namespace MineVik.Api.Models.PerformanceTier;

public class PerformanceTierItem
{
    public string PerformanceTierTypeFriendlyName { get; set; }

    public string PerformanceTierTypeName { get; set; }

    public int MinApprovals { get; set; }

    public int MaxApprovals { get; set; }

    public decimal PaymentPerApproval { get; set; }
}
