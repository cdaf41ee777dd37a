/*
 * Logs out by sending a POST to the logout route through the inherited SendAsync, passing only the
 * path.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class AuthLogoutClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IAuthLogoutClient
{
    public Task<ApiResponse<bool>> Logout() => SendAsync<bool>(HttpMethod.Post, "api/auth/logout");
}
