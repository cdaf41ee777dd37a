/*
 * Sends a MetricServiceRequest as the body of a POST to api/metrics and returns the created
 * MetricItem in an ApiResponse; MetricService calls it.
 */
using MineVik.Api.Models;
using MineVik.Services.Metric;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class MetricClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IMetricClient
{
    public Task<ApiResponse<MetricItem>> PostMetric(MetricServiceRequest request) => SendAsync<MetricItem>(HttpMethod.Post, "api/metrics", request);
}
