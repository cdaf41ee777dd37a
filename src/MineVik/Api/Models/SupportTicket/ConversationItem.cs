/*
 * One message in a ticket thread: sender, body, UTC creation time and attachments, with strings
 * and list defaulting to empty.
 */
namespace MineVik.Api.Models.SupportTicket;

public class ConversationItem
{
    public string From { get; set; } = "";

    public string Body { get; set; } = "";

    public DateTime UtcCreatedAt { get; set; }

    public List<AttachmentItem> Attachments { get; set; } = [];
}
