/*
 * Exercises sign-in and session handling from both sides: the app's redirects and stored session,
 * and the stub host's login endpoint and bearer-token checks. Several tests call the host directly
 * through CreateClient with redirects off and render the app at the Location the host returns, as
 * a browser would land there. Others swap JS interop results or the HTTP handler to control
 * timing: a session read kept pending, or a server that never answers.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Mvc.Testing;

namespace MineVik.Web.GaldaNo.Tests.Pages;

public class SignInTests : GaldaNoTestContext
{
    [Fact]
    public void SignedOutVisitor_IsSentToSignIn_WithTheAddressToComeBackTo()
    {
        var cut = RenderApp("/message?m=Welcome");

        // The return address is the full absolute URI, percent-encoded into returnUrl.
        cut.WaitForAssertion(() => Assert.StartsWith("http://localhost/oauth2/login?returnUrl=http%3A%2F%2Flocalhost%2Fmessage%3Fm%3DWelcome", CurrentUri));
    }

    [Theory]
    [InlineData("100001")]
    [InlineData("200001")]
    public async Task SignedInEmployee_SeesTheMessage(string employeeNumber)
    {
        await SignInAsync(employeeNumber);

        var cut = RenderApp("/message?m=Welcome");

        cut.WaitForAssertion(() => Assert.Equal("Welcome", cut.Find("p.text-center").TextContent));
        Assert.EndsWith("/message?m=Welcome", CurrentUri);
    }

    [Fact]
    public void LoginTokenLite_WithoutItsParameters_ShowsTheErrorPage()
    {
        var cut = RenderApp("/login-token-lite");

        cut.WaitForAssertion(() => Assert.Contains("Failed to load page [LTL100].", cut.Markup));
    }

    [Fact]
    public async Task LoginTokenLite_SignsIn_AndReturns()
    {
        var client = Stub.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var response = await client.PostAsync("/oauth2/login",
            new FormUrlEncodedContent([new("employeeNumber", "100001"), new("returnUrl", "/message?m=Hi")]));

        // PathAndQuery drops the host, so the navigation resolves against the app's own base
        // address.
        var cut = RenderApp(response.Headers.Location!.PathAndQuery);

        cut.WaitForAssertion(() => Assert.Equal("Hi", cut.Find("p.text-center").TextContent));
        Assert.EndsWith("/message?m=Hi", CurrentUri);
    }

    [Fact]
    public async Task LoginTokenLite_WithAReturnUrlOutsideTheSite_LandsHome()
    {
        var client = Stub.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var response = await client.PostAsync("/oauth2/login",
            new FormUrlEncodedContent([new("employeeNumber", "100001"), new("returnUrl", "https://example.org/elsewhere")]));

        var cut = RenderApp(response.Headers.Location!.PathAndQuery);

        // A return address outside the site is not followed; the page lands on the root instead.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", CurrentUri));
    }

    [Theory]
    [InlineData("", "Enter your employee number.")]
    [InlineData("999999", "Unknown employee number.")]
    public async Task SignInStandIn_RefusesAnEmptyOrUnknownEmployeeNumber(string employeeNumber, string message)
    {
        var client = Stub.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

        var response = await client.PostAsync("/oauth2/login", new FormUrlEncodedContent([new("employeeNumber", employeeNumber)]));

        // A refusal comes back as 200 with the login page carrying the message, not as a redirect.
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains(message, await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task SigningInAgain_WhileTheStoredSessionIsBeingRead_KeepsTheNewUser()
    {
        var storage = Services.GetRequiredService<MineVik.Services.Storage.IUserSessionStorage>();
        // A setup without a result leaves getItem pending until SetResult, so the read started
        // next stays in flight.
        var storedSession = JSInterop.Setup<string?>("sessionStorage.getItem", "galdano.session");
        var reading = storage.GetJwtItem();

        await SignInAsync("200001");
        // The $$ raw string keeps single braces literal and interpolates only inside double
        // braces. The old session expires an hour ahead, so it would still count as valid if it
        // overwrote the new one.
        storedSession.SetResult($$"""{ "JwtItem": { "EmployeeNumber": "100001", "Token": "old", "UtcExpiration": "{{DateTime.UtcNow.AddHours(1):o}}" }, "Role": "local" }""");
        await reading;

        // The session signed in while the read was pending must win over the older one the read
        // returned late.
        Assert.Equal("200001", (await storage.GetJwtItem())!.EmployeeNumber);
    }

    [Fact]
    public async Task ProgramStatusRedirect_WaitsWhileTheSignInIsTakenIn()
    {
        await SignInAsync("100005");

        // The current address is now login-token-lite, with a sign-in being taken in. The redirect
        // service returns null even though employee 100005 is signed in, an employee
        // PlainPagesTests sends to /qualification.
        Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/login-token-lite?t=x&e=100005&returnUrl=%2Fqualification%2Fquiz");

        Assert.Null(await Services.GetRequiredService<MineVik.Web.GaldaNo.Services.Redirect.IRedirectService>().TryGetRedirectByProgramStatusAsync());
    }

    [Fact]
    public async Task Logout_EndsTheSession_AndTheTokenIsRefused()
    {
        await SignInAsync("100001");
        var token = (await Services.GetRequiredService<MineVik.Services.Storage.IUserSessionStorage>().GetJwtItem())!.Token;

        var cut = RenderApp("/logout");

        cut.WaitForAssertion(() => Assert.StartsWith("http://localhost/oauth2/logout", CurrentUri));
        // Logout is checked on both sides: the app no longer reports authentication, and the old
        // bearer token gets 401 from the API.
        Assert.False(await Services.GetRequiredService<MineVik.Services.Auth.IAuthReadService>().GetIsAuthenticated());
        var client = Stub.CreateClient();
        client.DefaultRequestHeaders.Authorization = new("Bearer", token);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/site-user/my-info")).StatusCode);
    }

    [Fact]
    public async Task Api_RefusesAMissingOrWrongToken()
    {
        var client = Stub.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/site-user/my-info")).StatusCode);

        client.DefaultRequestHeaders.Authorization = new("Bearer", "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/site-user/my-info")).StatusCode);
    }

    [Fact]
    public async Task ApiCall_ThatTimesOut_ComesBackAsAnError()
    {
        // Port 0 lets the OS pick a free port. The listener accepts connections into its backlog
        // but never reads or answers, so any request sent to it hangs.
        using var silentServer = new TcpListener(IPAddress.Loopback, 0);
        silentServer.Start();
        // These defaults are added after the base constructor's, so this handler and the 200 ms
        // timeout apply to the app's clients. SignInAsync's POST uses Stub.CreateClient, which
        // they do not affect.
        Services.ConfigureHttpClientDefaults(b => b
            .ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler
            {
                ConnectCallback = async (_, token) =>
                {
                    // The callback ignores the requested host and always connects to the silent
                    // listener. ownsSocket means disposing the stream also closes the socket.
                    var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                    await socket.ConnectAsync(silentServer.LocalEndpoint, token);
                    return new NetworkStream(socket, ownsSocket: true);
                }
            })
            .ConfigureHttpClient(c => c.Timeout = TimeSpan.FromMilliseconds(200)));
        await SignInAsync("100001");

        var response = await Services.GetRequiredService<MineVik.Services.HttpClients.Abstract.ISiteUserClient>().GetMyInfo();

        // The client turns the timeout into a response with IsError set, not an exception that
        // escapes to the test.
        Assert.True(response.IsError);
    }
}
