/*
 * Fetches the URL from which to download the mobile app.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IMobileAppClient
{
    Task<ApiResponse<string>> GetMobileAppDownloadUrl();
}
