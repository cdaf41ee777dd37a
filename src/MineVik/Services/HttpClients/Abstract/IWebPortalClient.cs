/*
 * Fetches web URLs for SCORM content and for a virtual roadshow, given an email and a return URL.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IWebPortalClient
{
    Task<ApiResponse<string>> GetScormUrlWeb();
    Task<ApiResponse<string>> GetVirtualRoadshowUrlWeb(string femEmailAddress, string vrReturnUrl);
}
