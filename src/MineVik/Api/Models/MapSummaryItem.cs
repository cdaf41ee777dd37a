/*
 * Current totals: the count of approved applications and earnings as a decimal.
 */
namespace MineVik.Api.Models;

public class MapSummaryItem
{
    public int CurrentTotalApplicationsApproved { get; set; }

    public decimal CurrentTotalEarnings { get; set; }
}
