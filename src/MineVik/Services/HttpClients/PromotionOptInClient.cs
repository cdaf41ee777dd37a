/*
 * Reads and posts the promotion opt-in on one path, using SendForResultAsync so callers get an
 * HttpResult instead of an ApiResponse.
 */
using MineVik.Api.Models.PromotionOptIn;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class PromotionOptInClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IPromotionOptInClient
{
    public Task<HttpResult<PromotionOptInItem>> GetOptIn() => SendForResultAsync<PromotionOptInItem>(HttpMethod.Get, "api/promotion-opt-in");

    /// <summary>
    /// The body is an anonymous object whose single property, OptInSegmentKeyName, holds the
    /// parameter.
    /// </summary>
    public Task<HttpResult<PromotionOptInPostResult>> PostOptIn(string optInSegmentKeyName) =>
        SendForResultAsync<PromotionOptInPostResult>(HttpMethod.Post, "api/promotion-opt-in", new { OptInSegmentKeyName = optInSegmentKeyName });
}
