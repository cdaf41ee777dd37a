/*
 * Declares redirect checks that each return a target path or null, plus a method that sends the
 * user to sign-in.
 */
using MineVik.Api.Models;

namespace MineVik.Web.GaldaNo.Services.Redirect;

public interface IRedirectService
{
    Task<string?> TryGetHostRedirect();

    Task RedirectToLoginAsync();

    Task<string?> TryGetRedirectToLatestUriAsync();

    Task<string?> TryGetRedirectByProgramStatusAsync();

    Task<string?> TryGetRedirectScheduledMessagePortalDisabled(MyInfoItem myInfoItem);
}
