/*
 * Pairs a gift card entry's id with the chosen vendor's id.
 */
namespace MineVik.Api.Models.GiftCardApi;

public class GiftCardSelectVendorModel
{
    public Guid GiftCardEntryId { get; set; }

    public int VendorId { get; set; }
}
