// Prize claim keys and entries, the promotion opt-in and the Spring Splash prize orders.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public RewardsState Rewards { get; set; } = new();
}

public class RewardsState
{
    public List<PrizeClaimKey> PrizeClaimKeys { get; set; } = [];
    public List<PrizeEntry> PrizeEntries { get; set; } = [];
    public PromotionOptInState PromotionOptIn { get; set; } = new();
    public List<DropDownOption> Countries { get; set; } = [];
    public List<DropDownOption> LensTypes { get; set; } = [];
    public List<PrizeOrder> PrizeOrders { get; set; } = [];
}

public class PrizeClaimKey
{
    public string EmployeeNumber { get; set; } = "";
    public string CampaignKeyName { get; set; } = "";
    public string Key { get; set; } = "";
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public decimal PrizeValue { get; set; }
}

public class PrizeEntry
{
    public string ClaimKey { get; set; } = "";
    public bool IsRedeemed { get; set; }
    public DateTime CampaignStartDate { get; set; }
    public DateTime CampaignEndDate { get; set; }
    public bool IsGiftCard { get; set; }
    public string? PrizeClaimContent { get; set; }
    public string? GidgetUrl { get; set; }
    public string? NewPromotionName { get; set; }
}

public class PromotionOptInState
{
    public string OptInSegmentKeyName { get; set; } = "";
    public DateTime OptInSegmentDateStart { get; set; }
    public DateTime OptInSegmentDateEnd { get; set; }
    public string OptedInMessage { get; set; } = "";
    public string MissedMessage { get; set; } = "";
    public string OnLeaveMessage { get; set; } = "";
    public string RegisterMessage { get; set; } = "";
    public string ToastBody { get; set; } = "";
    public string Content { get; set; } = "";
    public List<string> OptedIn { get; set; } = [];
}

public record DropDownOption(string Value, string Text);

public class PrizeOrder
{
    public Guid PrizeOrderId { get; set; }
    public string EmployeeNumber { get; set; } = "";
    public RayBanOrder? Submission { get; set; }
}

public record RayBanOrder(Guid PrizeOrderId, string? Country, string? LensColor, string? Address1, string? Address2, string? City, string? State, string? ZipCode, string? PhoneNumber);
