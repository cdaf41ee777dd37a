/*
 * Reads my-info and program status and submits registration, all through the base client.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Registration;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SiteUserClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISiteUserClient
{
    public Task<ApiResponse<MyInfoItem>> GetMyInfo() => GetAsync<MyInfoItem>("api/site-user/my-info");

    public Task<ApiResponse<ProgramStatusItem>> GetProgramStatus() => GetAsync<ProgramStatusItem>("api/site-user/program-status");

    /// <summary>
    /// Registration uses SendForResultAsync, so the caller gets an HttpResult carrying MyInfoItem
    /// instead of the ApiResponse the two GETs return.
    /// </summary>
    public Task<HttpResult<MyInfoItem>> PostRegistrationSubmissionV2(RegistrationSubmission registrationSubmission) =>
        SendForResultAsync<MyInfoItem>(HttpMethod.Post, "api/site-user/registration", registrationSubmission);
}
