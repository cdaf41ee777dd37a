/*
 * Reads a prize order's status by id and patches a redemption submission, which comes back as the
 * same type.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.PrizeOrder;

namespace MineVik.Services.HttpClients.Abstract;

public interface IPrizeOrderClient
{
    Task<ApiResponse<PrizeOrderStatusItem>> GetStatus(Guid prizeOrderId);

    Task<ApiResponse<PrizeOrderRedeemSubmissionInflightTicketRayBan>> PatchPrizeOrderRayBan(PrizeOrderRedeemSubmissionInflightTicketRayBan submission);
}
