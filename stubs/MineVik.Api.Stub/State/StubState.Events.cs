// Employees' reward spin campaign statuses.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public List<SpinCampaignStatusEntry> SpinCampaignStatuses { get; set; } = [];
}

public enum SpinStatus { CanSpin, NoSpinNotQualified, HasSpunNoneRemain, NoSpinQualified, OnLeave }

public class SpinCampaignStatusEntry
{
    public string EmployeeNumber { get; set; } = "";
    public string CampaignTypeKeyName { get; set; } = "";
    public SpinStatus Status { get; set; }
}
