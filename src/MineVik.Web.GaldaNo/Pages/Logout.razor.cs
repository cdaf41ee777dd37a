/*
 * Signs the user out locally, then redirects either to a configured OAuth2 logout URL or to the
 * local login page. Any returnUrl in the current query string is carried along.
 */
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;

namespace MineVik.Web.GaldaNo.Pages;

[Route("/logout")]
[Layout(typeof(MineVik.Web.GaldaNo.Shared.Layouts.ExternalLayout))]
public partial class Logout : ComponentBase
{
    [Inject] private IAuthLogoutClient LogoutClient { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IAuthWriteService AuthWriteService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Local sign-out runs before the redirect is chosen, so it happens on both branches.
        await AuthWriteService.Logout();

        var redirectUrl = "";
        // GetValue<bool> yields false when the key is absent, so the local login branch is the
        // default.
        var useOauth2 = Configuration.GetValue<bool>("OAuth2:UseOauth2Login");
        if (useOauth2)
        {
            redirectUrl = Configuration.GetValue<string>("OAuth2:LogoutUrl");
            var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
            var queryStrings = QueryHelpers.ParseQuery(uri.Query);
            var q = queryStrings.TryGetValue("returnUrl", out var returnUrl);
            if (q)
            {
                // For example, ?returnUrl=/home on this page is appended to the logout URL
                // URL-encoded, as returnUrl=%2Fhome.
                redirectUrl = QueryHelpers.AddQueryString(redirectUrl, "returnUrl", returnUrl);
            }
        }
        else
        {
            var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
            var queryStrings = QueryHelpers.ParseQuery(uri.Query);
            var q = queryStrings.TryGetValue("returnUrl", out var returnUrl);
            // Without a returnUrl the target is /login. With ?returnUrl=/home it becomes
            // login?returnUrl=%2Fhome.
            if (q)
                redirectUrl =
                    QueryHelpers.AddQueryString("login", "returnUrl", returnUrl);
            else redirectUrl = "/login";
        }

        NavigationManager.NavigateTo(redirectUrl, false);
    }
}
