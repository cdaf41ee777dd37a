using MineVik.Api.Models;

namespace MineVik.Services.Storage;

/// <summary>
/// The signed-in user's session, kept in the browser's session storage.
/// </summary>
public interface IUserSessionStorage
{
    Task<JwtItem?> GetJwtItem();

    Task<string?> GetRole();

    Task<bool> GetIsDebugMode();

    Task SetSession(JwtItem jwtItem, string role, bool debugMode);

    Task ClearSession();
}
