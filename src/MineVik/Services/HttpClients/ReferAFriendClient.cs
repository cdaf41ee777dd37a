/*
 * Reads the refer-a-friend data and posts a referral for an employee number, returning the
 * resulting audit entries.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.ReferAFriend;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class ReferAFriendClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IReferAFriendClient
{
    public Task<ApiResponse<ReferAFriendItem>> GetReferAFriendItem() => GetAsync<ReferAFriendItem>("api/refer-a-friend");

    /// <summary>
    /// new { employeeNumber } builds a body with one property named employeeNumber, taken from the
    /// parameter's name.
    /// </summary>
    public Task<ApiResponse<IEnumerable<AuditInformation>>> PostReferral(string employeeNumber) =>
        SendAsync<IEnumerable<AuditInformation>>(HttpMethod.Post, "api/refer-a-friend/referrals", new { employeeNumber });
}
