/*
 * Covers road show listings and sign-up: the schedule, the hubs as drop-down entries, and joining
 * or leaving an event.
 */
using MineVik.Api.Models;
using MineVik.Web.Shared.Data.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class RoadShowClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IRoadShowClient
{
    public Task<ApiResponse<IEnumerable<RoadShowEventItem>>> GetSchedule() => GetAsync<IEnumerable<RoadShowEventItem>>("api/roadshows/schedule");

    public Task<ApiResponse<IEnumerable<DropDownListItem>>> GetRedirect() => GetAsync<IEnumerable<DropDownListItem>>("api/roadshows/hubs");

    /// <summary>
    /// Sign-up and Delete share the path api/roadshows/{eventId}/sign-up and differ only in HTTP
    /// method; neither sends a body, and the reply is read as object.
    /// </summary>
    public Task<ApiResponse<object>> PostSignIn(Guid eventId) => SendAsync<object>(HttpMethod.Post, $"api/roadshows/{eventId}/sign-up");

    public Task<ApiResponse<object>> Delete(Guid eventId) => SendAsync<object>(HttpMethod.Delete, $"api/roadshows/{eventId}/sign-up");
}
