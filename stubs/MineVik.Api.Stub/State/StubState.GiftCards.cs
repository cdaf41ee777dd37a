// Employees' digital gift cards.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public List<GiftCard> GiftCards { get; set; } = [];
}

public class GiftCard
{
    public Guid Id { get; set; }
    public string EmployeeNumber { get; set; } = "";
    public decimal CardAmount { get; set; }
    public string CampaignDisplayName { get; set; } = "";
    public string CardType { get; set; } = "digital";
    public List<VendorOption> VendorOptions { get; set; } = [];
    public string VendorDisplayBackgroundColor { get; set; } = "";
    public string? ClaimUrl { get; set; }
    public string? CardNumber { get; set; }
    public string? CardPin { get; set; }
    public DateTime? RedeemedOn { get; set; }
    public DateTime RedeemByDate { get; set; }
}

public record VendorOption(int VendorId, string VendorName, string VendorImage);
