/*
 * CMS reads: the global message text, which may be null, a page by friendly name and app version,
 * and the banners.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SiteContent;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISiteContentClient
{
    Task<string?> GetGlobalMessage();

    Task<ApiResponse<ContentItem>> GetContent(string httpFriendlyName, string applicationVersion);

    Task<ApiResponse<IEnumerable<BannerItem>>> GetBanners();
}
