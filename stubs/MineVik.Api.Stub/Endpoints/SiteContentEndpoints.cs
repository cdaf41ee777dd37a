// Global message, banners and CMS content by slug.
namespace MineVik.Api.Stub;

public static class SiteContentEndpoints
{
    public static void MapSiteContentEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/site-content/global-message", (StubState state) =>
            state.GlobalMessage is { } m && m.ExpirationDate > DateTime.UtcNow ? Api.Ok(m) : Api.Error("No global message.", 404));
        api.MapGet("/site-content/banners", (StubState state) => Api.Ok(state.Banners));
        api.MapGet("/site-content/{slug}", (string slug, StubState state) =>
            state.Content.FirstOrDefault(c => string.Equals(c.HttpFriendlyName, slug, StringComparison.OrdinalIgnoreCase)) is { } c
                ? Api.Ok(c) : Api.Error("Content not found.", 404));
    }
}
