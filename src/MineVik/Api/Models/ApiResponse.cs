/*
 * Wraps an API reply: an error flag, an optional message, and the data.
 */
namespace MineVik.Api.Models;

public class ApiResponse<T>
{
    public bool IsError { get; set; }

    public string? Message { get; set; }

    public T Data { get; set; }
}
