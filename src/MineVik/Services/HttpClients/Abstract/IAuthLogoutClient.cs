/*
 * Logs the user out through the API, returning a flag.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IAuthLogoutClient
{
    Task<ApiResponse<bool>> Logout();
}
