// Card application ordering: the order window, the minimum tier, the orders placed, and the zip directory that addresses are verified against.
using System.Text.RegularExpressions;

namespace MineVik.Api.Stub;

public partial class StubState
{
    public ApplicationOrderState ApplicationOrder { get; set; } = new();

    public static readonly string[] StateCodes = "AL AK AR AZ CA CO CT DC DE FL GA HI IA ID IL IN KS KY LA MA MD ME MI MN MO MS MT NC NE NH NJ NM NV NY ND OH OK OR PA RI SC SD TN TX UT VT VA WA WI WV WY".Split(' ');

    public string OrderFormStatus(Employee e)
    {
        var o = ApplicationOrder;
        var now = DateTime.UtcNow;
        int minTier = PerformanceTiers.FindIndex(t => t.PerformanceTierTypeFriendlyName == o.MinimumRequiredPerformanceTierTypeFriendlyName);
        lock (this)
            return now < o.OrderWindowStart || now > o.OrderWindowEnd ? "order-period-closed"
                : TierIndex(e) < minTier ? "order-not-available-tier"
                : o.Orders.Any(x => x.EmployeeNumber == e.EmployeeNumber && x.UtcCreated >= o.OrderWindowStart && x.UtcCreated <= o.OrderWindowEnd) ? "order-submitted"
                : "order-period-open";
    }

    /// <summary>Standardizes an address (upper case, street suffix abbreviations) and looks its zip code up in the directory.</summary>
    public object VerifyAddress(OrderAddress a)
    {
        static string? Std(string? s) => string.IsNullOrWhiteSpace(s) ? null : Regex.Replace(Regex.Replace(s.Trim().ToUpperInvariant(), @"\s+", " "),
            @"\b(STREET|AVENUE|ROAD|DRIVE|BOULEVARD|LANE|COURT|SUITE|APARTMENT)\b", m => Suffixes[m.Value]);
        var reasons = new List<string>();
        if (Regex.IsMatch($"{a.Address1} {a.Address2}", @"\bP\.?\s*O\.?\s*BOX\b", RegexOptions.IgnoreCase)) reasons.Add("Applications cannot be shipped to a PO Box.");
        if (!Regex.IsMatch(a.Address1 ?? "", @"^\s*\d+\s+\S")) reasons.Add("The street address must start with a house number.");
        if (!Regex.IsMatch(a.ZipCode ?? "", @"^\d{5}$")) reasons.Add("The zip code must have 5 digits.");
        var zip = ApplicationOrder.ZipCodes.FirstOrDefault(z => z.ZipCode == a.ZipCode);
        var suggested = new OrderAddress(Std(a.Address1), Std(a.Address2), zip?.City ?? Std(a.City), zip?.State ?? Std(a.State), a.ZipCode);
        return new { VerificationStatus = reasons.Count > 0 ? "rejected" : zip is null ? "not-verified" : "verified", OriginalAddress = a, SuggestedAddress = suggested, RejectionReasons = reasons };
    }

    private static readonly Dictionary<string, string> Suffixes = new()
    {
        ["STREET"] = "ST", ["AVENUE"] = "AVE", ["ROAD"] = "RD", ["DRIVE"] = "DR", ["BOULEVARD"] = "BLVD", ["LANE"] = "LN", ["COURT"] = "CT", ["SUITE"] = "STE", ["APARTMENT"] = "APT"
    };
}

public class ApplicationOrderState
{
    public DateTime OrderWindowStart { get; set; }
    public DateTime OrderWindowEnd { get; set; }
    public string MinimumRequiredPerformanceTierTypeFriendlyName { get; set; } = "";
    public bool IsInitialsSubmissionEnabled { get; set; }
    public List<ApplicationOrder> Orders { get; set; } = [];
    public List<ZipCodeEntry> ZipCodes { get; set; } = [];
}

public class ApplicationOrder
{
    public string OrderNumber { get; set; } = "";
    public string EmployeeNumber { get; set; } = "";
    public string? Initials { get; set; }
    public string PhoneNumber { get; set; } = "";
    public string Address1 { get; set; } = "";
    public string? Address2 { get; set; }
    public string City { get; set; } = "";
    public string State { get; set; } = "";
    public string ZipCode { get; set; } = "";
    public int ApplicationQuantity { get; set; }
    public bool ArePensOrdered { get; set; }
    public DateTime UtcCreated { get; set; }
    public string TrackingNumber { get; set; } = "";
    public DateTime? UtcDateShipped { get; set; }
    public DateTime? UtcDateDelivered { get; set; }
    public DateTime? UtcEstimatedDeliveryDate { get; set; }
}

public record OrderAddress(string? Address1, string? Address2, string? City, string? State, string? ZipCode);

public record OrderSubmission(string? Initials, string? PhoneNumber, string? Address1, string? Address2, string? City, string? State, string? ZipCode, int ApplicationQuantity, bool ArePensOrdered);

public record ZipCodeEntry(string ZipCode, string City, string State);
