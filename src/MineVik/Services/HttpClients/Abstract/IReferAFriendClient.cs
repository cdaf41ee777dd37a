/*
 * Reads referral data and posts a referral by employee number, getting back audit messages.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.ReferAFriend;

namespace MineVik.Services.HttpClients.Abstract;

public interface IReferAFriendClient
{
    Task<ApiResponse<ReferAFriendItem>> GetReferAFriendItem();

    Task<ApiResponse<IEnumerable<AuditInformation>>> PostReferral(string employeeNumber);
}
