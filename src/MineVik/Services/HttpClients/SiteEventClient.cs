/*
 * Resolves a target URL for a site event key. The key is escaped so it stays one path segment, and
 * the path starts with site-events/.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SiteEventClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISiteEventClient
{
    public Task<ApiResponse<string>> GetTargetUrlAsync(string sekey) => GetAsync<string>($"site-events/{Uri.EscapeDataString(sekey)}/target-url");
}
