/*
 * Reads spin campaign statuses with a GET on the events route through the inherited helper, typed
 * as a sequence.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class EventClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IEventClient
{
    public Task<ApiResponse<IEnumerable<SpinCampaignStatus>>> GetSpinCampaignStatus() => GetAsync<IEnumerable<SpinCampaignStatus>>("api/events/spin-campaign-status");
}
