/*
 * Reads the opt-in state and opts into a segment by key name; both calls keep the raw response.
 */
using MineVik.Api.Models.PromotionOptIn;

namespace MineVik.Services.HttpClients.Abstract;

public interface IPromotionOptInClient
{
    Task<HttpResult<PromotionOptInItem>> GetOptIn();

    Task<HttpResult<PromotionOptInPostResult>> PostOptIn(string optInSegmentKeyName);
}
