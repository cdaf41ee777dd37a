/*
 * Fetches the field sales manager list through the base class's GET helper and returns the whole
 * ApiResponse, so callers check for errors themselves.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.MeetTheTeam;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class MeetTheTeamClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IMeetTheTeamClient
{
    public Task<ApiResponse<IEnumerable<FieldSalesManagerItem>>> GetFieldSalesManagers() => GetAsync<IEnumerable<FieldSalesManagerItem>>("api/meet-the-team/field-sales-managers");
}
