/*
 * Typed client for the map endpoints, built on the shared base client that is also handed the user
 * session storage.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class MapClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IMapClient
{
    public Task<ApiResponse<MapSummaryItem>> GetCurrentSummary() => GetAsync<MapSummaryItem>("api/map/current-summary");

    /// <summary>
    /// Gives Data only when a response comes back and its IsError is false; otherwise the caller
    /// gets null instead of an ApiResponse.
    /// </summary>
    public async Task<MapItem?> GetCaldadexMap() => await GetAsync<MapItem>("api/map/caldadex") is { IsError: false } response ? response.Data : null;
}
