/*
 * A banner image with its link target and alt text.
 */
namespace MineVik.Api.Models.SiteContent;

public class BannerItem
{
    public int Id { get; set; }

    public string ImageUrl { get; set; }

    public string LinkUrl { get; set; }

    public string AltText { get; set; }
}
