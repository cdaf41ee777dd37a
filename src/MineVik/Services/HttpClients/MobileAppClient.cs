/*
 * Asks the API for the mobile app download address and returns it as a string inside an
 * ApiResponse.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class MobileAppClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IMobileAppClient
{
    public Task<ApiResponse<string>> GetMobileAppDownloadUrl() => GetAsync<string>("api/mobile-app/download-url");
}
