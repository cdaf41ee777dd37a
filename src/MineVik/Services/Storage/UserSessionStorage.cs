using Microsoft.JSInterop;
using MineVik.Api.Models;
using Newtonsoft.Json;

namespace MineVik.Services.Storage;

/// <summary>
/// Keeps the session in the browser's sessionStorage, with a copy for the life of the circuit.
/// </summary>
public class UserSessionStorage(IJSRuntime jsRuntime) : IUserSessionStorage
{
    private const string Key = "galdano.session";

    private Session? _session;

    public async Task<JwtItem?> GetJwtItem() => (await GetSession())?.JwtItem;

    public async Task<string?> GetRole() => (await GetSession())?.Role;

    public async Task<bool> GetIsDebugMode() => (await GetSession())?.DebugMode ?? false;

    public async Task SetSession(JwtItem jwtItem, string role, bool debugMode)
    {
        _session = new Session(jwtItem, role, debugMode);
        await jsRuntime.InvokeVoidAsync("sessionStorage.setItem", Key, JsonConvert.SerializeObject(_session));
    }

    public async Task ClearSession()
    {
        _session = null;
        await jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", Key);
    }

    private async Task<Session?> GetSession()
    {
        if (_session == null)
        {
            var json = await jsRuntime.InvokeAsync<string?>("sessionStorage.getItem", Key);
            // a session stored while the read was under way is newer than what was read
            _session ??= string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Session>(json);
        }
        return _session;
    }

    private record Session(JwtItem JwtItem, string Role, bool DebugMode);
}
