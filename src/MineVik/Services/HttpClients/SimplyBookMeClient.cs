/*
 * Calls the SimplyBookMe is-up endpoint and returns its answer as a bool inside an ApiResponse.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SimplyBookMeClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISimplyBookMeClient
{
    public Task<ApiResponse<bool>> IsSimplyBookMeUp() => GetAsync<bool>("api/simplybookme/is-up");
}
