/*
 * Validation errors keyed by field name, each with its messages; starts empty.
 */
namespace MineVik.Api.Models;

public class ValidationProblemDetailsItem
{
    public IDictionary<string, string[]> Errors { get; set; } = new Dictionary<string, string[]>();
}
