/*
 * Sends the user to a host redirect when the redirect service returns one, and otherwise asks the
 * service to redirect to login. Only one of the two navigations is started per initialization.
 */
using MineVik.Web.GaldaNo.Services.Redirect;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace MineVik.Web.GaldaNo.Shared.Redirects;

/// <summary>
/// The RedirectNotAuthorized class
/// </summary>
public class RedirectNotAuthorized : ComponentBase
{
    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IRedirectService RedirectService { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var hostRedirect = await RedirectService.TryGetHostRedirect();
        // A null, empty or whitespace-only result counts as having no host redirect.
        if (!string.IsNullOrWhiteSpace(hostRedirect))
        {
            Navigation.NavigateTo(hostRedirect);
        }
        else
        {
            await RedirectService.RedirectToLoginAsync();
        }
    }
}
