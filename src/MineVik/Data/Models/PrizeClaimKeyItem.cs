/*
 * A prize claim key with its valid date span and prize value.
 */
namespace MineVik.Data.Models;

public class PrizeClaimKeyItem
{
    public string PrizeClaimKey { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public decimal PrizeValue { get; set; }
}
