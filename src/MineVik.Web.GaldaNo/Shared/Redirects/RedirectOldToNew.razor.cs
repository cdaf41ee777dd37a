/*
 * Asks the redirect service for a newer URI for the current page and navigates there when one is
 * returned.
 */
using MineVik.Web.GaldaNo.Services.Redirect;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Shared.Redirects;

/// <summary>
/// The RedirectOldToNew class
/// </summary>
public class RedirectOldToNew : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IRedirectService RedirectService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var newPage = await RedirectService.TryGetRedirectToLatestUriAsync();
        // When there is no newer page, the component does nothing and the user stays where they
        // are.
        if (!string.IsNullOrWhiteSpace(newPage))
        {
            Navigation.NavigateTo(newPage);
        }
    }
}
