// CMS content by slug, home page banners and the global message.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public List<ContentItem> Content { get; set; } = [];
    public List<BannerItem> Banners { get; set; } = [];
    public GlobalMessageItem? GlobalMessage { get; set; }
}

public record ContentItem(int Id, string HttpFriendlyName, string Title, string Html);

public record BannerItem(int Id, string ImageUrl, string LinkUrl, string AltText);

public record GlobalMessageItem(string Type, string Text, string Destination, string BackgroundColor, string FontColor, DateTime ExpirationDate);
