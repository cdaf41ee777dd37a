/*
 * Contract for recording a metric, which MetricService implements over IMetricClient.
 */
using MineVik.Api.Models;

namespace MineVik.Services.Metric;

public interface IMetricService
{
    Task<ApiResponse<MetricItem>> CreateMetric(MetricServiceRequest request);
}
