/*
 * Shows text taken from the m query parameter of the current URL, read once when the page
 * initializes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Pages;

[Authorize(Roles = "local")]
[Route("/message")]
[Layout(typeof(MineVik.Web.GaldaNo.Shared.Layouts.EmptyAuthLayout))]
public partial class Message : BaseGaldaNoAuthPage
{
    [Inject] private NavigationManager Navigation { get; set; }
    private string _message { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var uri = Navigation.ToAbsoluteUri(Navigation.Uri);
        var queryStrings = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(uri.Query);
        // If m is absent, _message stays null. Repeated m values are joined with commas by the
        // StringValues-to-string conversion.
        var q = queryStrings.TryGetValue("m", out var messageTxt);
        if (q)
            _message = messageTxt;
    }
}
