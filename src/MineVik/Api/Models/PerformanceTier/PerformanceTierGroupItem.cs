/*
 * A list of tiers plus the index of the current one.
 */
namespace MineVik.Api.Models.PerformanceTier;

public class PerformanceTierGroupItem
{
    public IEnumerable<PerformanceTierItem> PerformanceTiers { get; set; } = [];

    public int CurrentPerformanceTierIndex { get; set; }
}
