/*
 * Reports asynchronously whether the current user is authenticated.
 */
namespace MineVik.Services.Auth;

public interface IAuthReadService
{
    Task<bool> GetIsAuthenticated();
}
