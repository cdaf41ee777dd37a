/*
 * Fetches the status of each spin campaign.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IEventClient
{
    Task<ApiResponse<IEnumerable<SpinCampaignStatus>>> GetSpinCampaignStatus();
}
