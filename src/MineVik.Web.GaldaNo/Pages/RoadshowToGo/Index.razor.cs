/*
 * Page code-behind that, during initialization, awaits a MyInfoItem task cascaded from an ancestor
 * component and keeps the result in _myInfoItem for the markup.
 */
using MineVik.Api.Models;
using MineVik.Services.Storage;
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Pages.RoadshowToGo;

public partial class Index: BaseGaldaNoAuthPage
{
    [CascadingParameter]
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    [Inject]
    private IUserSessionStorage UserSessionStorage { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    private MyInfoItem _myInfoItem { get; set; }

    private bool _isLoading { get; set; }
    private bool _hideNav { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Until the cascaded task completes, _myInfoItem stays null, so any render before then
        // must tolerate null.
        _myInfoItem = await _myInfoItemTask;
    }
}
