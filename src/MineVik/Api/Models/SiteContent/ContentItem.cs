/*
 * A CMS page, looked up by its friendly name, with title and HTML.
 */
namespace MineVik.Api.Models.SiteContent;

public class ContentItem
{
    public int Id { get; set; }

    public string HttpFriendlyName { get; set; }

    public string Title { get; set; }

    public string Html { get; set; }
}
