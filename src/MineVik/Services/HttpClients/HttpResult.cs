using System.Net;
using MineVik.Api.Models;

namespace MineVik.Services.HttpClients;

/// <summary>
/// The outcome of an API call that keeps the raw body, so that a validation problem can be read from it.
/// </summary>
public class HttpResult<T>
{
    public bool IsError { get; set; }

    public HttpStatusCode StatusCode { get; set; }

    public string RawResponse { get; set; }

    public ApiResponse<T>? ParsedResponse { get; set; }
}
