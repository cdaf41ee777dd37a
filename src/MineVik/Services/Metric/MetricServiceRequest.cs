/*
 * Body of a metric POST. Source, Screen, Action and ApplicationVersion are non-nullable strings
 * and the rest are optional, but nothing sets defaults, so unset ones stay null.
 */
namespace MineVik.Services.Metric;

public class MetricServiceRequest
{
    public string Source { get; set; }

    public string Screen { get; set; }

    public string? Subscreen { get; set; }

    public string Action { get; set; }

    public string? Notes { get; set; }

    public string? Target { get; set; }

    public string? ActionMetric { get; set; }

    public string ApplicationVersion { get; set; }
}
