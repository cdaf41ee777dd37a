/*
 * A site-wide message with its type, text, destination, colours and the date it expires.
 */
namespace MineVik.Api.Models.SiteContent;

public class GlobalMessageItem
{
    public string Type { get; set; }

    public string Text { get; set; }

    public string Destination { get; set; }

    public string BackgroundColor { get; set; }

    public string FontColor { get; set; }

    public DateTime ExpirationDate { get; set; }
}
