/*
 * Maps gift card calls to routes: reads use GetAsync, while redemption sends a PATCH with the
 * vendor model as body and deletion a DELETE with the entry id in the path, both through
 * SendAsync.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.GiftCardApi;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class GiftCardClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IGiftCardClient
{
    public Task<ApiResponse<IEnumerable<GiftCardItemResponseV2>>> GetGiftCards() => GetAsync<IEnumerable<GiftCardItemResponseV2>>("api/gift-cards");

    public Task<ApiResponse<GiftCardItemResponseV2>> PatchGiftCardRedemption(GiftCardSelectVendorModel model) =>
        SendAsync<GiftCardItemResponseV2>(HttpMethod.Patch, "api/gift-cards/redemption", model);

    /// <summary>
    /// The Guid goes into the route by interpolation, so the path ends with its default hyphenated
    /// form.
    /// </summary>
    public Task<ApiResponse<Guid>> DeleteGiftCard(Guid giftCardEntryId) => SendAsync<Guid>(HttpMethod.Delete, $"api/gift-cards/{giftCardEntryId}");

    public Task<ApiResponse<GiftCardSummaryResponse>> GetSummary() => GetAsync<GiftCardSummaryResponse>("api/gift-cards/summary");
}
