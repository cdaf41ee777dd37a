/*
 * Copies a site message's fields for display. A countdown message gets the days left appended,
 * computed once when the object is built.
 */
using MineVik.Api.Models.SiteContent;

namespace MineVik.Web.GaldaNo.Models;

public class GlobalMessageDisplayItem(GlobalMessageItem globalMessageItem)
{
    public string Destination { get; } = globalMessageItem.Destination;

    public string BackgroundColor { get; } = globalMessageItem.BackgroundColor;

    public string FontColor { get; } = globalMessageItem.FontColor;

    /// <summary>
    /// 1.2 days left shows 2; an expiry in the past shows 0.
    /// </summary>
    public string Text { get; } = globalMessageItem.Type == "countdown"
        ? $"{globalMessageItem.Text} {Math.Max(0, (int)Math.Ceiling((globalMessageItem.ExpirationDate - DateTime.UtcNow).TotalDays))} days left."
        : globalMessageItem.Text;
}
