/*
 * Posts a metric request and returns the recorded metric.
 */
using MineVik.Api.Models;
using MineVik.Services.Metric;

namespace MineVik.Services.HttpClients.Abstract;

public interface IMetricClient
{
    Task<ApiResponse<MetricItem>> PostMetric(MetricServiceRequest request);
}
