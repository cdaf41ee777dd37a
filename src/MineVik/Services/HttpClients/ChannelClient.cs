/*
 * Reads channel settings with a GET on the settings route through the inherited GetAsync, sharing
 * the session storage given to the base.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class ChannelClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IChannelClient
{
    public Task<ApiResponse<ChannelSettingsItem>> GetChannelSettingsItem() => GetAsync<ChannelSettingsItem>("api/channel/settings");
}
