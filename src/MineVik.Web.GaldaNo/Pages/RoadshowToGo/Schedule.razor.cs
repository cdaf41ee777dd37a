/*
 * Page code-behind that, on initialization, sends users whose cascaded channel is not "InFlight"
 * to the root path. It then asks the booking client whether the service is up and stores that flag
 * in _isSimplyBookMeUp.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Pages.RoadshowToGo;

public partial class Schedule : BaseGaldaNoAuthPage
{
    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private ISimplyBookMeClient SimplyBookMeClient { get; set; }

    [CascadingParameter]
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    private bool _isSimplyBookMeUp { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var myInfoItem = await _myInfoItemTask;
        // A null item or null ChannelName becomes "Unknown", which also fails the comparison and
        // triggers the redirect.
        if ((myInfoItem?.ChannelName ?? "Unknown") != "InFlight")
        {
            Navigation.NavigateTo("/", false, false);
        }

        var apiResponse = await SimplyBookMeClient.IsSimplyBookMeUp();

        // On a null or error response, _isSimplyBookMeUp keeps its default false.
        if (apiResponse != null && !apiResponse.IsError)
        {
            _isSimplyBookMeUp = apiResponse.Data;
        }
    }
}
