/*
 * Shapes the promotion opt-in exchange: the item read to show a segment's opt-in window and the
 * user's standing, and the post result, which carries only a toast body.
 */
using MineVik.Api.Models.CMS;

namespace MineVik.Api.Models.PromotionOptIn;

public class PromotionOptInItem
{
    public string OptInSegmentKeyName { get; set; }

    public DateTime OptInSegmentDateEnd { get; set; }

    public bool IsOptInPeriodOpen { get; set; }

    public bool IsUserInOptInSegment { get; set; }

    public bool IsUserOnLeave { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Nullable, so a reader must allow for the content being absent.
    /// </summary>
    public SiteContentItem? Content { get; set; }
}

public class PromotionOptInPostResult
{
    public PromotionOptInToast Toast { get; set; }
}

public class PromotionOptInToast
{
    public string Body { get; set; }
}
