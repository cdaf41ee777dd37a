// Card application ordering: the order window, the minimum tier and the orders placed.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public ApplicationOrderState ApplicationOrder { get; set; } = new();
}

public class ApplicationOrderState
{
    public DateTime OrderWindowStart { get; set; }
    public DateTime OrderWindowEnd { get; set; }
    public string MinimumRequiredPerformanceTierTypeFriendlyName { get; set; } = "";
    public bool IsInitialsSubmissionEnabled { get; set; }
    public List<ApplicationOrder> Orders { get; set; } = [];
}

public class ApplicationOrder
{
    public string EmployeeNumber { get; set; } = "";
    public string Initials { get; set; } = "";
    public DateTime UtcCreated { get; set; }
}
