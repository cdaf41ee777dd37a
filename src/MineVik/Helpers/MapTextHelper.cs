using MineVik.Api.Models;

namespace MineVik.Helpers;

/// <summary>
/// Texts of the My Earnings tables.
/// </summary>
public static class MapTextHelper
{
    public static string GetApplicationTierItemText(MapApplicationTierItem item) =>
        $"{item.ApplicationCount} approved app{(item.ApplicationCount == 1 ? "" : "s")} at {item.PerformanceTierTypeName} ({item.PaymentPerApproval:C0} each)";
}
