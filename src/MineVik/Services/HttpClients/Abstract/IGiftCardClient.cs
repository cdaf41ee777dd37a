using MineVik.Api.Models;
using MineVik.Api.Models.GiftCardApi;

namespace MineVik.Services.HttpClients.Abstract;

public interface IGiftCardClient
{
    Task<ApiResponse<IEnumerable<GiftCardItemResponseV2>>> GetGiftCards();

    Task<ApiResponse<GiftCardSummaryResponse>> GetSummary();
}
