/*
 * Sends requests to the API through the injected HttpClient and adds a Bearer header whenever the
 * session holds a JWT. Every send passes through SendRequestAsync, which records the status, the
 * raw body and an error flag in an HttpResult and tries to read the body as an ApiResponse. JSON
 * bodies go in through SendForResultAsync and uploads through SendMultipartAsync. SendAsync and
 * SendMultipartAsync reduce the result to its ApiResponse, while SendForResultAsync keeps the raw
 * body so that TryParseErrorResponse can read field errors from it. Network failures and
 * cancellations become error results instead of exceptions.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.Components.Forms;
using MineVik.Api.Models;
using MineVik.Services.Storage;
using Newtonsoft.Json;

namespace MineVik.Services.HttpClients;

/// <summary>
/// Calls the MineVik API with the signed-in user's bearer token; failures become error responses.
/// </summary>
public abstract class BaseHttpClient(HttpClient httpClient, IUserSessionStorage userSessionStorage)
{
    /// <summary>
    /// 20 × 1024 × 1024 = 20,971,520 bytes, which BytesToString shows as "20 MB".
    /// </summary>
    public const long MaxFileSize = 20 * 1024 * 1024;

    protected Task<ApiResponse<T>> GetAsync<T>(string uri) => SendAsync<T>(HttpMethod.Get, uri);

    protected async Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string uri, object? body = null)
    {
        var result = await SendForResultAsync<T>(method, uri, body);
        // A body that is not an ApiResponse, such as an HTML error page with status 500, gives
        // IsError with the message "The request failed (500).".
        return result.ParsedResponse ?? new ApiResponse<T> { IsError = true, Message = $"The request failed ({(int)result.StatusCode})." };
    }

    protected Task<HttpResult<T>> SendForResultAsync<T>(HttpMethod method, string uri, object? body = null) =>
        SendRequestAsync<T>(method, uri, body == null ? null : new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));

    protected async Task<ApiResponse<T>> SendMultipartAsync<T>(string uri, object fields, IEnumerable<IBrowserFile> files)
    {
        using var content = new MultipartFormDataContent();
        // Each public property of fields becomes a text part named after that property, and a null
        // value is sent as empty text.
        foreach (var property in fields.GetType().GetProperties())
        {
            content.Add(new StringContent(Convert.ToString(property.GetValue(fields)) ?? ""), property.Name);
        }
        foreach (var file in files ?? [])
        {
            var fileContent = new StreamContent(file.OpenReadStream(MaxFileSize));
            // The browser can report no content type, so such a file is sent as generic binary.
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType);
            // Every file goes under the same part name, "files".
            content.Add(fileContent, "files", file.Name);
        }
        var result = await SendRequestAsync<T>(HttpMethod.Post, uri, content);
        return result.ParsedResponse ?? new ApiResponse<T> { IsError = true, Message = $"The request failed ({(int)result.StatusCode})." };
    }

    protected async Task<string?> GetStringAsync(string uri)
    {
        var result = await SendRequestAsync<object>(HttpMethod.Get, uri, null);
        // Returns the body unparsed, or null on a non-success status or a network failure.
        return result.IsError ? null : result.RawResponse;
    }

    public bool TryParseErrorResponse(string rawResponse, out ValidationProblemDetailsItem? validationProblemDetailsItem)
    {
        try
        {
            validationProblemDetailsItem = JsonConvert.DeserializeObject<ValidationProblemDetailsItem>(rawResponse);
        }
        catch (JsonException)
        {
            validationProblemDetailsItem = null;
        }
        // Only a body with at least one field error counts, so a problem body without errors
        // returns false even when it parsed.
        return validationProblemDetailsItem?.Errors?.Count > 0;
    }

    private async Task<HttpResult<T>> SendRequestAsync<T>(HttpMethod method, string uri, HttpContent? content)
    {
        var result = new HttpResult<T>();
        try
        {
            using var request = new HttpRequestMessage(method, uri) { Content = content };
            // The token is read on every request, so signing in or out applies from the next call.
            var jwtItem = await userSessionStorage.GetJwtItem();
            if (jwtItem != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", jwtItem.Token);
            }
            using var response = await httpClient.SendAsync(request);
            result.StatusCode = response.StatusCode;
            result.RawResponse = await response.Content.ReadAsStringAsync();
            // The error flag comes from the status code alone, whatever the body says.
            result.IsError = !response.IsSuccessStatusCode;
            try
            {
                result.ParsedResponse = JsonConvert.DeserializeObject<ApiResponse<T>>(result.RawResponse);
            }
            catch (JsonException)
            {
            }
            // A body that claims success under a failing status is still marked as an error.
            if (result.ParsedResponse != null && result.IsError)
            {
                result.ParsedResponse.IsError = true;
            }
        }
        catch (Exception e) when (e is HttpRequestException or OperationCanceledException)
        {
            // StatusCode stays at its default of 0 here, and the exception message becomes the
            // response message.
            result.IsError = true;
            result.ParsedResponse = new ApiResponse<T> { IsError = true, Message = e.Message };
        }
        return result;
    }
}
