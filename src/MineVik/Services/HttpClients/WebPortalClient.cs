/*
 * Fetches web portal links: a SCORM URL and a virtual roadshow URL.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class WebPortalClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IWebPortalClient
{
    public Task<ApiResponse<string>> GetScormUrlWeb() => GetAsync<string>("api/web-portal/scorm-url");
    /// <summary>
    /// Each query value is escaped and null becomes empty, so a + in the email address is sent as
    /// %2B rather than read as a space.
    /// </summary>
    public Task<ApiResponse<string>> GetVirtualRoadshowUrlWeb(string femEmailAddress, string vrReturnUrl) =>
        GetAsync<string>($"api/web-portal/virtual-roadshow-url?femEmailAddress={Uri.EscapeDataString(femEmailAddress ?? "")}&vrReturnUrl={Uri.EscapeDataString(vrReturnUrl ?? "")}");
}
