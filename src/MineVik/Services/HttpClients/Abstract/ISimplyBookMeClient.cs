/*
 * Asks the API whether the service this client is named for is up.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISimplyBookMeClient
{
    Task<ApiResponse<bool>> IsSimplyBookMeUp();
}
