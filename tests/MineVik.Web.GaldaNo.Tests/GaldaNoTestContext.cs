/*
 * Builds a bUnit render context that uses the app's own service registrations, with every HTTP
 * call the app's clients make sent through the in-process StubState host's test server instead of
 * the network. The constructor fixes configuration and swaps the primary HTTP handler. SignInAsync
 * posts to the host's login endpoint and passes the resulting token to the app's auth write
 * service. RenderApp navigates before rendering, and disposal releases the host after the render
 * context.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using MineVik.Api.Models;
using MineVik.Api.Stub;
using MineVik.Web.GaldaNo.Services.Auth;

namespace MineVik.Web.GaldaNo.Tests;

/// <summary>
/// Renders the app with its services registered as Program.cs does, its API clients pointed at the stub hosted in-process
/// (fresh data for each test).
/// </summary>
public abstract class GaldaNoTestContext : BunitContext
{
    /// <summary>
    /// WebApplicationFactory starts the host on first use of Services, Server or CreateClient, so
    /// no host runs until a test or the constructor's handler factory touches it.
    /// </summary>
    protected WebApplicationFactory<StubState> Stub { get; } = new();

    protected StubState StubState => Stub.Services.GetRequiredService<StubState>();

    protected GaldaNoTestContext()
    {
        // Every WaitForAssertion and WaitForElement in derived tests polls for up to this long
        // before failing.
        DefaultWaitTimeout = TimeSpan.FromSeconds(15);
        // In loose mode, JS interop calls that have no setup return default values instead of
        // throwing, so components that call JavaScript still render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Api:BaseUrl"] = "http://localhost/",
            ["OAuth2:UseOauth2Login"] = "true",
            ["OAuth2:LoginUrl"] = "http://localhost/oauth2/login",
            ["OAuth2:LogoutUrl"] = "http://localhost/oauth2/logout",
            ["MetricSource"] = "GaldaNo",
            ["TicketMobileAppSmartDownloadLink"] = "http://localhost/mobile-app/ticket"
        }).Build();
        Services.AddSingleton<IConfiguration>(configuration);
        // Removes any authorization registrations already in the context, so the ones
        // AddGaldaNoServices adds are the only ones resolved.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.AddGaldaNoServices(configuration);
        // Every HttpClient built through the factory gets the test server's handler, so requests
        // to the configured base URL reach the in-process host without sockets.
        Services.ConfigureHttpClientDefaults(b => b.ConfigurePrimaryHttpMessageHandler(() => Stub.Server.CreateHandler()));
    }

    /// <summary>
    /// Signs in through the sign-in stand-in and keeps the token it hands to /login-token-lite.
    /// </summary>
    protected async Task SignInAsync(string employeeNumber, bool debugMode = false)
    {
        // With redirects off, the 302 stays in the response and its Location header can be read.
        var client = Stub.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var response = await client.PostAsync("/oauth2/login", new FormUrlEncodedContent([new("employeeNumber", employeeNumber)]));
        // The redirect query carries e, t and exp; a missing Location or key throws here and fails
        // the test.
        var query = QueryHelpers.ParseQuery(response.Headers.Location!.Query);
        var jwtItem = new JwtItem
        {
            EmployeeNumber = query["e"]!,
            Token = query["t"]!,
            UtcExpiration = DateTime.ParseExact(query["exp"]!, "s", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
        };
        // The "local" role and debugMode pass straight through to the app's own sign-in path,
        // which stores the session the pages read.
        await Services.GetRequiredService<IAuthWriteService>().TokenLiteLogin(jwtItem, "local", debugMode);
    }

    /// <summary>
    /// Renders App.razor (router, layouts, page) at the given address.
    /// </summary>
    protected IRenderedComponent<App> RenderApp(string url)
    {
        // The router reads the NavigationManager address when App first renders, so navigation
        // must come before Render.
        Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return Render<App>();
    }

    protected string CurrentUri => Services.GetRequiredService<NavigationManager>().Uri;

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Stub.Dispose();
    }
}
