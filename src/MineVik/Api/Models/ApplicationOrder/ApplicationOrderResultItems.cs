/*
 * Reply shapes around application orders: an address check, a placed order's number, the order
 * history with an optional active shipment, and that shipment's tracking dates.
 */
namespace MineVik.Api.Models.ApplicationOrder;

/// <summary>
/// The stub's verdict on an entered address: "verified", "not-verified" or "rejected".
/// </summary>
public class ApplicationOrderAddressVerificationItem
{
    public string VerificationStatus { get; set; }
    /// <summary>
    /// The addresses and the reasons list start as empty objects, not null.
    /// </summary>
    public ApplicationOrderAddressItem OriginalAddress { get; set; } = new();
    public ApplicationOrderAddressItem SuggestedAddress { get; set; } = new();
    public List<string> RejectionReasons { get; set; } = [];
}

public class ApplicationOrderPlacedResultItem
{
    public string OrderNumber { get; set; }
}

public class ApplicationOrderHistoryItem
{
    public List<ApplicationOrderHistoryDetailItem> Orders { get; set; } = [];
    public ApplicationOrderTrackingDetailItem? ActiveOrderTrackingDetail { get; set; }
}

/// <summary>
/// A history entry carries the whole submitted order (address, phone, quantity and pens) plus its
/// number, date, tracking number and status.
/// </summary>
public class ApplicationOrderHistoryDetailItem : ApplicationOrderSubmission
{
    public string OrderNumber { get; set; }
    public DateTime UtcDateOrdered { get; set; }
    public string TrackingNumber { get; set; }
    public string OrderStatus { get; set; }
}

public class ApplicationOrderTrackingDetailItem
{
    public string OrderNumber { get; set; }
    public string TrackingNumber { get; set; }
    public DateTime UtcDateOrdered { get; set; }
    /// <summary>
    /// A null date means the reply gave none.
    /// </summary>
    public DateTime? UtcDateShipped { get; set; }
    public DateTime? UtcDateDelivered { get; set; }
    public DateTime? UtcEstimatedDeliveryDate { get; set; }
}
