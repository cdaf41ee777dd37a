/*
 * Reads a prize order's status by id and submits the Ray-Ban redemption form with PATCH, both
 * through the base client's helpers.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.PrizeOrder;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class PrizeOrderClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IPrizeOrderClient
{
    /// <summary>
    /// The Guid is written in its default hyphenated form, which needs no escaping in a path.
    /// </summary>
    public Task<ApiResponse<PrizeOrderStatusItem>> GetStatus(Guid prizeOrderId) => GetAsync<PrizeOrderStatusItem>($"api/prize-orders/{prizeOrderId}");

    public Task<ApiResponse<PrizeOrderRedeemSubmissionInflightTicketRayBan>> PatchPrizeOrderRayBan(PrizeOrderRedeemSubmissionInflightTicketRayBan submission) =>
        SendAsync<PrizeOrderRedeemSubmissionInflightTicketRayBan>(HttpMethod.Patch, "api/prize-orders/ray-ban", submission);
}
