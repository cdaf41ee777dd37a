/*
 * Page code-behind that reads an error message from the "m" query-string parameter. It then awaits
 * the cascaded MyInfoItem and sets two support-address strings, one plain and one wrapped in
 * strong tags, according to whether the channel is "Ticket".
 */
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages.Saml;

public partial class Error: BaseGaldaNoAuthPage
{
    private string _errorMessage { get; set; }

    [CascadingParameter]
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    private string _supportEmailAddress { get; set; }
    private string _supportEmailAddressHtmlRich { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Query keeps its leading question mark, which ParseQuery accepts; when "m" is absent,
        // _errorMessage stays null.
        var query = QueryHelpers.ParseQuery(Navigation.ToAbsoluteUri(Navigation.Uri).Query);

        if (query.TryGetValue("m", out var errorMessage))
        {
            // StringValues converts implicitly to string, joining repeated "m" values with commas.
            _errorMessage = errorMessage;
        }

        var myInfoItem = await _myInfoItemTask;

        if (myInfoItem.ChannelName == "Ticket")
        {
            _supportEmailAddress = "here";
            _supportEmailAddressHtmlRich = "<strong>here</strong>";
        }
        else
        {
            _supportEmailAddress = "here";
            _supportEmailAddressHtmlRich = "<strong>here</strong>";
        }
    }
}
