// Builds the API's { isError, message, data } response body.
namespace MineVik.Api.Stub;

public record ApiResponse(bool IsError, string? Message, object? Data);

public static class Api
{
    public static IResult Ok(object? data, string? message = null) => Results.Json(new ApiResponse(false, message, data));

    public static IResult Error(string message, int statusCode = 400) => Results.Json(new ApiResponse(true, message, null), statusCode: statusCode);
}
