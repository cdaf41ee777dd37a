/*
 * Fetches the field sales managers for the meet-the-team page.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.MeetTheTeam;

namespace MineVik.Services.HttpClients.Abstract;

public interface IMeetTheTeamClient
{
    Task<ApiResponse<IEnumerable<FieldSalesManagerItem>>> GetFieldSalesManagers();
}
