/*
 * Works out redirect targets from the current address, the configuration and the user's program
 * status. Each TryGet method returns a path, or null, which means stay. The caller does the
 * navigating, except for the sign-in redirect, which navigates itself. Paths are compared without
 * their query string or fragment.
 */
using Microsoft.AspNetCore.Components;
using MineVik.Api.Models;
using MineVik.Services.Auth;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.Shared.Enums;

namespace MineVik.Web.GaldaNo.Services.Redirect;

/// <summary>
/// Decides where the user belongs when the address asked for is not the page to show.
/// </summary>
public class RedirectService(
    IConfiguration configuration,
    NavigationManager navigation,
    IAuthReadService authReadService,
    ISiteUserClient siteUserClient) : IRedirectService
{
    private static readonly Dictionary<string, string> LatestUris = new()
    {
        ["support/tickets"] = "support/questions",
        ["support/tickets/new"] = "support/questions/new"
    };

    /// <summary>
    /// Example: the base-relative support/tickets/42?x=1#top gives support/tickets/42.
    /// </summary>
    private string CurrentPath => navigation.ToBaseRelativePath(navigation.Uri).Split('?', '#')[0];

    public Task<string?> TryGetHostRedirect() =>
        Task.FromResult(configuration.GetValue<string>($"HostRedirects:{new Uri(navigation.Uri).Host}"));

    public Task RedirectToLoginAsync()
    {
        // A full page load to the configured sign-in address, passing the current address,
        // escaped, as returnUrl.
        navigation.NavigateTo($"{configuration["OAuth2:LoginUrl"]}?returnUrl={Uri.EscapeDataString(navigation.Uri)}", forceLoad: true);
        return Task.CompletedTask;
    }

    public Task<string?> TryGetRedirectToLatestUriAsync()
    {
        var path = CurrentPath.TrimEnd('/');
        if (LatestUris.TryGetValue(path, out var latestUri))
        {
            return Task.FromResult<string?>(latestUri);
        }
        // Other ticket paths keep their tail after the 16-character prefix support/tickets/, so
        // support/tickets/42 gives support/questions/42. Trailing slashes were trimmed first, so
        // support/tickets/ is mapped through the table.
        return Task.FromResult<string?>(path.StartsWith("support/tickets/") ? $"support/questions/{path[16..]}" : null);
    }

    public async Task<string?> TryGetRedirectByProgramStatusAsync()
    {
        if (!await authReadService.GetIsAuthenticated())
        {
            return null;
        }
        var response = await siteUserClient.GetProgramStatus();
        if (response.IsError)
        {
            return null;
        }
        var status = response.Data;
        // Checks run in this order: not registered, then not eligible or failed, then any status
        // other than certified. Being on a path that starts with the target cancels the redirect,
        // so qualification-on-leave also counts as being on qualification.
        var redirect = !status.IsRegistered ? "register"
            : !status.IsEligible || status.DetailedQualificationStatus.Status == QualificationStatus.Failed ? "not-eligible"
            : status.DetailedQualificationStatus.Status != QualificationStatus.Certified ? "qualification"
            : null;
        // no redirect while the sign-in is being taken in: the sign-in page leads on to the return address
        return redirect == null || CurrentPath.StartsWith(redirect) || CurrentPath.StartsWith("login-token-lite") ? null : "/" + redirect;
    }

    public Task<string?> TryGetRedirectScheduledMessagePortalDisabled(MyInfoItem myInfoItem) =>
        Task.FromResult(myInfoItem?.ScheduledMessageItem is { HasScheduledMessage: true, IsGaldaNoPortalEnabled: false } ? "/display-message" : null);
}
