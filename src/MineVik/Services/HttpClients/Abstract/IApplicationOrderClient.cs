/*
 * Application order calls: form status and history return ApiResponse, while address verification
 * and order posts return HttpResult with the raw body, which TryParseErrorResponse can turn into
 * validation errors.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;

namespace MineVik.Services.HttpClients.Abstract;

public interface IApplicationOrderClient
{
    Task<ApiResponse<ApplicationOrderFormStatusItem>> GetFormStatus();

    Task<HttpResult<ApplicationOrderAddressVerificationItem>> PostAddressVerification(ApplicationOrderSubmission submission);

    Task<HttpResult<ApplicationOrderPlacedResultItem>> PostApplicationOrder(ApplicationOrderSubmission submission);

    Task<ApiResponse<ApplicationOrderHistoryItem>> GetHistory();

    bool TryParseErrorResponse(string rawResponse, out ValidationProblemDetailsItem? validationProblemDetailsItem);
}
