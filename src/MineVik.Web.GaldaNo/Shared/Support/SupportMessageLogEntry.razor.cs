/*
 * Renders one support-ticket message as a card: sender, local date and time of creation, body as
 * HTML, and a row listing each attachment's name and size.
 */
using MineVik.Api.Models.SupportTicket;
using MineVik.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.Support;

/// <summary>
/// The SupportMessageLogEntry
/// </summary>
public class SupportMessageLogEntry : ComponentBase
{
    /// <summary>
    /// Treated as UTC; the two AddContent calls below convert it to the runtime's local time zone.
    /// </summary>
    [Parameter]
    public DateTime UtcCreatedAt { get; set; }

    /// <summary>
    /// Gets or sets the message from.
    /// </summary>
    [Parameter]
    public string From { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the message body.
    /// </summary>
    [Parameter]
    public string Body { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the list of attachments.
    /// </summary>
    [Parameter]
    public List<AttachmentItem> Attachments { get; set; } = new();

    /// <summary>
    /// Renders the sender, the local date and time, and the message body.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class",
            "card card-body support-ticket-detail-sub-card p-4 mb-4 support-ticket-detail-message-log-entry");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between");

        builder.OpenElement(4, "p");
        builder.AddAttribute(5, "class", "text-dark fs-15px fs-md-22px lh-19_0px lh-md-28_0px fw-bold mb-0");
        builder.AddContent(6, From);
        builder.CloseElement();

        builder.AddContent(7, " ");

        builder.OpenElement(8, "p");
        builder.AddAttribute(9, "class", "text-dark fs-15px fs-md-22px lh-19_0px lh-md-28_0px");
        builder.OpenElement(10, "strong");
        // Each part converts the time again and formats it on its own. The date uses
        // month-day-year with two-digit month and day.
        builder.AddContent(11,
            DateTimeExtensions.ConvertFromUtc(UtcCreatedAt, TimeZoneInfo.Local).ToString("MM-dd-yyyy"));
        builder.CloseElement();
        builder.AddContent(12, " | ");
        // The "h:mm tt" pattern gives an unpadded hour and the culture's AM/PM designator, e.g.
        // "9:05 PM".
        builder.AddContent(13,
            DateTimeExtensions.ConvertFromUtc(UtcCreatedAt, TimeZoneInfo.Local).ToString("h:mm tt"));
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(14, "\r\n    ");

        builder.OpenElement(15, "p");
        builder.AddAttribute(16, "class", "text-dark fs-13px fs-md-20px lh-17_0px lh-md-26px");
        // Casting to MarkupString makes Body render as HTML, so its tags are interpreted, not
        // escaped.
        builder.AddContent(17, (MarkupString)Body);
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "d-flex flex-row");
        // A null Attachments list is treated as empty, so only the empty row div renders. Each
        // item reuses sequence numbers 20–22, which Blazor allows inside a loop.
        foreach (var attachment in Attachments ?? [])
        {
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "support-attachment me-3");
            // Each label shows the name followed by the size formatted by BytesToString, in
            // parentheses.
            builder.AddContent(22, $"{attachment.Name} ({attachment.Size.BytesToString()})");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
