/*
 * One block of site content held as a single string.
 */
namespace MineVik.Api.Models.CMS;

public class SiteContentItem
{
    public string Content { get; set; }
}
