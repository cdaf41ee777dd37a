using MineVik.Api.Models;
using MineVik.Services.HttpClients;
using MineVik.Web.GaldaNo.Models;

namespace MineVik.Web.GaldaNo.Services.HttpClients.Abstract;

/// <summary>
/// GaldaNo's site-user client: the shared one plus saving the profile form.
/// </summary>
public interface ISiteUserClient : MineVik.Services.HttpClients.Abstract.ISiteUserClient
{
    Task<HttpResult<MyInfoItem>> PutMyInfoV2(MyInfoSubmission myInfoSubmission);
}
