/*
 * On initialization, checks whether the user is authenticated and, if not, hands off to the
 * redirect service's login redirect.
 */
using MineVik.Services.Auth;
using MineVik.Web.GaldaNo.Services.Redirect;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Shared.Redirects;

/// <summary>
/// The RedirectToLoginIfNotAuth class.
/// </summary>
public class RedirectToLoginIfNotAuth : ComponentBase
{
    [Inject]
    private IAuthReadService AuthReadService { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IRedirectService RedirectService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await RedirectIfNotAuth();
    }


    private async Task RedirectIfNotAuth()
    {
        // Authenticated users pass through with no navigation at all.
        if (!await AuthReadService.GetIsAuthenticated())
        {
            await RedirectService.RedirectToLoginAsync();
        }
    }
}
