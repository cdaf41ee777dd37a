/*
 * User calls: read info and program status, post a registration keeping the raw response, and
 * parse that response into validation errors.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Registration;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISiteUserClient
{
    Task<ApiResponse<MyInfoItem>> GetMyInfo();

    Task<ApiResponse<ProgramStatusItem>> GetProgramStatus();

    Task<HttpResult<MyInfoItem>> PostRegistrationSubmissionV2(RegistrationSubmission registrationSubmission);

    bool TryParseErrorResponse(string rawResponse, out ValidationProblemDetailsItem? validationProblemDetailsItem);
}
