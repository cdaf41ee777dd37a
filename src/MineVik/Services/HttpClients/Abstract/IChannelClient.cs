/*
 * Fetches channel settings from the API.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IChannelClient
{
    Task<ApiResponse<ChannelSettingsItem>> GetChannelSettingsItem();
}
