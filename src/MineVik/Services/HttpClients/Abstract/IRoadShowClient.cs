/*
 * Road show calls: read the schedule and redirect options, sign in to an event, and delete by
 * event id.
 */
using MineVik.Api.Models;
using MineVik.Web.Shared.Data.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface IRoadShowClient
{
    Task<ApiResponse<IEnumerable<RoadShowEventItem>>> GetSchedule();

    Task<ApiResponse<IEnumerable<DropDownListItem>>> GetRedirect();

    Task<ApiResponse<object>> PostSignIn(Guid eventId);

    Task<ApiResponse<object>> Delete(Guid eventId);
}
