/*
 * Resolves a target URL for the given sekey.
 */
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISiteEventClient
{
    Task<ApiResponse<string>> GetTargetUrlAsync(string sekey);
}
