/*
 * Maps each application order call to an API route through inherited helpers. The two reads go
 * through GetAsync, while address verification and order placement are POSTs with the submission
 * as body through SendForResultAsync, which yields an HttpResult.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

/// <summary>
/// TryParseErrorResponse, which the interface requires, is not declared here, so it must come from
/// BaseHttpClient.
/// </summary>
public class ApplicationOrderClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IApplicationOrderClient
{
    public Task<ApiResponse<ApplicationOrderFormStatusItem>> GetFormStatus() => GetAsync<ApplicationOrderFormStatusItem>("api/application-order/form-status");

    public Task<HttpResult<ApplicationOrderAddressVerificationItem>> PostAddressVerification(ApplicationOrderSubmission submission) =>
        SendForResultAsync<ApplicationOrderAddressVerificationItem>(HttpMethod.Post, "api/application-order/address-verification", submission);

    /// <summary>
    /// Posts to the collection route; address verification has its own sub-route.
    /// </summary>
    public Task<HttpResult<ApplicationOrderPlacedResultItem>> PostApplicationOrder(ApplicationOrderSubmission submission) =>
        SendForResultAsync<ApplicationOrderPlacedResultItem>(HttpMethod.Post, "api/application-order", submission);

    public Task<ApiResponse<ApplicationOrderHistoryItem>> GetHistory() => GetAsync<ApplicationOrderHistoryItem>("api/application-order/history");
}
