/*
 * A ticket row in the list: id, unread flag, status, description text, last update in UTC,
 * response actions and an optional survey.
 */
namespace MineVik.Api.Models.SupportTicket;

public class TicketListItemLite
{
    public long Id { get; set; }

    public bool IsUnread { get; set; }

    public string Status { get; set; } = "";

    public string DescriptionText { get; set; } = "";

    public DateTime UtcUpdatedAt { get; set; }

    public List<string> ResponseActions { get; set; } = [];

    public SurveyQuestionItem? SurveyQuestion { get; set; }

    /// <summary>
    /// This flag and the next track the row's survey submit state on the client.
    /// </summary>
    public bool IsSurveySubmitted { get; set; }

    public bool IsSubmittingSurvey { get; set; }
}
