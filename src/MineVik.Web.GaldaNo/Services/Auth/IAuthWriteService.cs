/*
 * Operations that change the stored session: token sign-in and sign-out.
 */
using MineVik.Api.Models;

namespace MineVik.Web.GaldaNo.Services.Auth;

public interface IAuthWriteService
{
    Task TokenLiteLogin(JwtItem jwtItem, string role, bool debugMode);

    Task Logout();
}
