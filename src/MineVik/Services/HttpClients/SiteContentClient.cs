/*
 * Reads site content: the global message as a raw string, a content item by friendly name and app
 * version, and the banner list.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SiteContent;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SiteContentClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISiteContentClient
{
    public Task<string?> GetGlobalMessage() => GetStringAsync("api/site-content/global-message");

    /// <summary>
    /// Both values are escaped, and ?? "" turns a null version into an empty query value, because
    /// Uri.EscapeDataString throws on null.
    /// </summary>
    public Task<ApiResponse<ContentItem>> GetContent(string httpFriendlyName, string applicationVersion) =>
        GetAsync<ContentItem>($"api/site-content/{Uri.EscapeDataString(httpFriendlyName)}?applicationVersion={Uri.EscapeDataString(applicationVersion ?? "")}");

    public Task<ApiResponse<IEnumerable<BannerItem>>> GetBanners() => GetAsync<IEnumerable<BannerItem>>("api/site-content/banners");
}
