// Stand-in for the outside sign-in service: employee-number form, token issue, sign-out.
using System.Globalization;
using System.Net;

namespace MineVik.Api.Stub;

public static class SignInEndpoints
{
    public static void MapSignInEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapGet("/oauth2/login", (string? returnUrl, string? error) => Form(returnUrl, error));
        app.MapPost("/oauth2/login", async (HttpContext ctx, StubState state, IConfiguration config) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            string number = form["employeeNumber"].ToString().Trim(), returnUrl = form["returnUrl"].ToString();
            if (number.Length == 0) return Form(returnUrl, "Enter your employee number.");
            if (state.FindEmployee(number) is not { } employee) return Form(returnUrl, "Unknown employee number.");
            var token = state.IssueToken(employee, out var expiration);
            ctx.Response.Cookies.Append("stub_token", token);
            return Results.Redirect($"{config["App:BaseUrl"]?.TrimEnd('/')}/login-token-lite?t={token}&e={Uri.EscapeDataString(employee.EmployeeNumber)}"
                + $"&exp={expiration.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)}&r=local"
                + (string.IsNullOrEmpty(returnUrl) ? "" : "&returnUrl=" + Uri.EscapeDataString(returnUrl)));
        });
        app.MapGet("/oauth2/logout", (string? returnUrl, HttpContext ctx, StubState state) =>
        {
            state.RemoveToken(ctx.Request.Cookies["stub_token"]);
            ctx.Response.Cookies.Delete("stub_token");
            return Page($"<p>You are signed out.</p><p><a href=\"/oauth2/login?returnUrl={WebUtility.HtmlEncode(Uri.EscapeDataString(returnUrl ?? ""))}\">Sign in again</a></p>");
        });
    }

    static IResult Form(string? returnUrl, string? error) => Page(
        (string.IsNullOrEmpty(error) ? "" : $"<p class=\"error\">{WebUtility.HtmlEncode(error)}</p>")
        + "<form method=\"post\" action=\"/oauth2/login\"><label>Employee number <input name=\"employeeNumber\" autofocus></label>"
        + $"<input type=\"hidden\" name=\"returnUrl\" value=\"{WebUtility.HtmlEncode(returnUrl)}\"><button type=\"submit\">Sign in</button></form>");

    static IResult Page(string body) => Results.Content(
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>CyviVel Cash sign-in (stand-in)</title></head><body><h1>CyviVel Cash sign-in (stand-in)</h1>{body}</body></html>", "text/html");
}
