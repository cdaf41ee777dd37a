/*
 * A ticket's full view: status, category, UTC created and updated times, description, attachments,
 * conversation thread, response actions and an optional survey question.
 */
namespace MineVik.Api.Models.SupportTicket;

public class TicketDetailItem
{
    public long Id { get; set; }

    public string Status { get; set; } = "";

    public string Category { get; set; } = "";

    public DateTime UtcCreatedAt { get; set; }

    public DateTime UtcUpdatedAt { get; set; }

    public string Description { get; set; } = "";

    public List<AttachmentItem> Attachments { get; set; } = [];

    public List<ConversationItem> Conversations { get; set; } = [];

    public List<string> ResponseActions { get; set; } = [];

    /// <summary>
    /// Nullable, unlike the other members, which default to empty strings or lists.
    /// </summary>
    public SurveyQuestionItem? SurveyQuestion { get; set; }
}
