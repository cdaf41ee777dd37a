using MineVik.Api.Models;
using MineVik.Services.HttpClients;
using MineVik.Services.Storage;
using MineVik.Web.GaldaNo.Models;

namespace MineVik.Web.GaldaNo.Services.HttpClients;

/// <summary>
/// The one site-user client of the app: the shared one plus saving the profile form.
/// </summary>
public class SiteUserClient(HttpClient httpClient, IUserSessionStorage userSessionStorage)
    : MineVik.Services.HttpClients.SiteUserClient(httpClient, userSessionStorage), Abstract.ISiteUserClient
{
    public Task<HttpResult<MyInfoItem>> PutMyInfoV2(MyInfoSubmission myInfoSubmission) =>
        SendForResultAsync<MyInfoItem>(HttpMethod.Put, "api/site-user/my-info", myInfoSubmission);
}
