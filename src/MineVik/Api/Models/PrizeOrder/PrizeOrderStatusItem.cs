/*
 * Carries a prize order's status to the client: whether ordering is allowed or already redeemed,
 * the order's details if any, and the country and lens type choices for dropdowns.
 */
using MineVik.Web.Shared.Data.Models;

namespace MineVik.Api.Models.PrizeOrder;

public class PrizeOrderStatusItem
{
    public bool IsAllowed { get; set; }

    public bool HasRedeemed { get; set; }

    public PrizeOrderDetail? PrizeOrderDetail { get; set; }

    /// <summary>
    /// Both choice lists start empty, so a response that leaves them out still gives an empty
    /// sequence.
    /// </summary>
    public IEnumerable<DropDownListItem> DropDownCountries { get; set; } = [];

    public IEnumerable<DropDownListItem> DropDownListLensTypes { get; set; } = [];
}

public class PrizeOrderDetail
{
    public Guid PrizeOrderId { get; set; }

    public string EmployeeNumber { get; set; }

    public string FullName { get; set; }
}
