/*
 * Passes each metric request straight to IMetricClient.PostMetric and returns its task without
 * awaiting or changing it.
 */
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;

namespace MineVik.Services.Metric;

public class MetricService(IMetricClient metricClient) : IMetricService
{
    public Task<ApiResponse<MetricItem>> CreateMetric(MetricServiceRequest request) => metricClient.PostMetric(request);
}
