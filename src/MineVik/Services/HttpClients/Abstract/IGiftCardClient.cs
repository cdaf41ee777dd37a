/*
 * Gift card calls: list the cards, pick a vendor to redeem one, delete an entry by id and read a
 * summary.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.GiftCardApi;

namespace MineVik.Services.HttpClients.Abstract;

public interface IGiftCardClient
{
    Task<ApiResponse<IEnumerable<GiftCardItemResponseV2>>> GetGiftCards();

    Task<ApiResponse<GiftCardItemResponseV2>> PatchGiftCardRedemption(GiftCardSelectVendorModel model);

    Task<ApiResponse<Guid>> DeleteGiftCard(Guid giftCardEntryId);

    Task<ApiResponse<GiftCardSummaryResponse>> GetSummary();
}
