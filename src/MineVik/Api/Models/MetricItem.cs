/*
 * A usage record: an id, the screen, and the action.
 */
namespace MineVik.Api.Models;

public class MetricItem
{
    public Guid Id { get; set; }

    public string Screen { get; set; }

    public string Action { get; set; }
}
