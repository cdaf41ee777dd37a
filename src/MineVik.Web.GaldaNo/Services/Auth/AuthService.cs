/*
 * Supplies Blazor's authentication state from the session stored by IUserSessionStorage, and
 * changes that session on sign-in and sign-out. Each state request rereads storage. Both write
 * methods notify Blazor after changing the session so that authorized views re-evaluate.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using MineVik.Api.Models;
using MineVik.Services.Auth;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Web.GaldaNo.Services.Auth;

/// <summary>
/// The signed-in user, built from the token that the sign-in service handed to /login-token-lite while it has not expired.
/// </summary>
public class AuthService(IUserSessionStorage userSessionStorage, IAuthLogoutClient authLogoutClient)
    : AuthenticationStateProvider, IAuthReadService, IAuthWriteService
{
    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var jwtItem = await userSessionStorage.GetJwtItem();
        // A token whose expiry is now or already past counts as no sign-in. An identity without an
        // authentication type reports IsAuthenticated as false.
        if (jwtItem == null || jwtItem.UtcExpiration <= DateTime.UtcNow)
        {
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }
        // A missing role becomes an empty role claim, which matches no named role such as "local".
        var identity = new ClaimsIdentity(
            [new Claim(ClaimTypes.Name, jwtItem.EmployeeNumber), new Claim(ClaimTypes.Role, await userSessionStorage.GetRole() ?? "")],
            "tokenlite");
        return new AuthenticationState(new ClaimsPrincipal(identity));
    }

    public async Task<bool> GetIsAuthenticated() =>
        (await GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated == true;

    public async Task TokenLiteLogin(JwtItem jwtItem, string role, bool debugMode)
    {
        await userSessionStorage.SetSession(jwtItem, role, debugMode);
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    public async Task Logout()
    {
        // The server logout runs only while the token is still valid; the local session is cleared
        // either way.
        if (await GetIsAuthenticated())
        {
            await authLogoutClient.Logout();
        }
        await userSessionStorage.ClearSession();
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }
}
